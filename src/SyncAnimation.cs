using UnityEngine;

/// <summary>
/// Plays a panel's closing animation and calls back once it has finished.
/// </summary>
public class SyncAnimation : MonoBehaviour
{
	public delegate void CloseEvent();

	public const float CloseTime = 0.15f;

	private CloseEvent closeEvent;
	private float time;

	public static void OnCloseAnim(GameObject target, CloseEvent closeEvent)
	{
		SyncAnimation anim = target.GetComponent<SyncAnimation>();
		if (anim == null)
			anim = target.AddComponent<SyncAnimation>();

		anim.closeEvent = closeEvent;
		anim.time = 0;
	}

	void Update()
	{
		if (closeEvent == null)
			return;

		time += Time.deltaTime;
		if (time < CloseTime)
			return;

		CloseEvent callback = closeEvent;
		closeEvent = null;
		callback();
	}
}
