using UnityEngine;

/// <summary>
/// Flies a gunpowder effect to the target (the deck panel's gunpowder icon) in one second,
/// advancing by the given step each fixed update.
/// </summary>
public class GunPowderMove : MonoBehaviour
{
	GameObject target;
	Vector3 startPos;
	float step;
	float time;

	public void Init(GameObject target, float step)
	{
		this.target = target;
		this.step = step;
		startPos = transform.position;
		time = 0;
	}

	void FixedUpdate()
	{
		if (target == null || time >= 1f)
			return;
		time = Mathf.Min(1f, time + step);
		transform.position = Vector3.Lerp(startPos, target.transform.position, time);
	}
}
