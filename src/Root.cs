using UnityEngine;

/// <summary>
/// Parent of the persistent managers; it and its children survive every scene change.
/// </summary>
public class Root : MonoBehaviour
{
	public static Root Instance;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
