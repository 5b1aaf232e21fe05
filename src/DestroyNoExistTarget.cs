using UnityEngine;

/// <summary>
/// Destroys its object once the target is gone or inactive, so an effect tied to a character ends
/// with it.
/// </summary>
public class DestroyNoExistTarget : MonoBehaviour
{
	GameObject target;

	public void SetTarget(GameObject t)
	{
		target = t;
	}

	void Update()
	{
		if (target == null || !target.activeInHierarchy)
		{
			Destroy(gameObject);
		}
	}
}
