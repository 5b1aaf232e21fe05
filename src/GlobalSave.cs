using UnityEngine;

/// <summary>
/// State kept for the whole session. Loads the client options as it wakes.
/// </summary>
public class GlobalSave : MonoBehaviour
{
	public static GlobalSave Instance;

	public Font MainFont;

	public int TutorialTip = -1;

	void Awake()
	{
		Instance = this;
		ClientOption.Load();
	}
}
