/*
 * Gives an object a short scale pop: OnDance enlarges it by 10% and FixedUpdate eases it back to
 * the scale captured in Start.
 */
using UnityEngine;

public class DanceMonoScale : MonoBehaviour {
    Vector3 orignScale;

	float time;

	bool bOn;

	// Use this for initialization
	void Start () {
		orignScale = transform.localScale;
	}
	
	void FixedUpdate () {

        if (bOn)
        {
            // Each step closes 30% of the remaining gap, so a 10% excess becomes 7%, then 4.9%.
            // The time counter adds 0.04 per fixed step rather than real seconds, and the scale
            // snaps exactly back once it passes 0.2.
            time += 0.04f;
            Vector3 localScale = transform.localScale;
            localScale += (orignScale - localScale) * 0.3f;
            transform.localScale = localScale;

            if (0.2f < time)
            {
                transform.localScale = orignScale;
                bOn = false;
            }
        }
	}

	public void OnDance(bool isLeft)
	{
		time = 0;
        bOn = true;
        transform.localScale = orignScale * 1.1f;
    }
}
