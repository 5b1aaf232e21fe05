/*
 * Inspector toggle that adds the table status effect with ID to character; the flag clears every
 * frame.
 */
using UnityEngine;

public class _DebugAddStatusEffectMeta : MonoBehaviour 
{
	public bool active;
	public Character character;
	
	public int ID;
	
	// Update is called once per frame
	void Update () 
	{
		if( active )
		{
			character.AddStatusEffect(
				TableDataManager.GetMetadata<Metadata.StatusEffect>(ID)
				);
		}
		active = false;
	}
}
