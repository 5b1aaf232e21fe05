/*
 * Inspector toggle that adds a status effect by type name with duration, values and caster.
 */
using UnityEngine;
using System;

public class _DebugAddStatusEffectType : MonoBehaviour 
{
	public bool active;
	public Character character, caster;
	public string typeName;
	public int[] values;
	public float duration;
	
	// Update is called once per frame
	void Update () 
	{
		if( active )
		{
			// The name is looked up under the StatusEffect prefix. Type.GetType returns null when
			// no such type exists.
			Type type = Type.GetType("StatusEffect." + typeName);
			
			character.AddStatusEffect(type, duration, values, caster);
		}
		active = false;
	}
}
