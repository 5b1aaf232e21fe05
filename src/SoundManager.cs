/*
 * Unity component whose only method, SetBGM, returns without doing anything.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public void SetBGM()
	{
		
	}
}
