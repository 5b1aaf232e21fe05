/*
 * Inspector toggle that gives target the skill whose table ID is SkillID.
 */
using UnityEngine;

public class _DebugAddSkill : MonoBehaviour 
{
	public bool active;
	public Character target;
	public int SkillID;
	
	// Update is called once per frame
	void Update () 
	{
		if( active && target != null )
		{
			Metadata.Skill skillMeta = TableDataManager.GetMetadata<Metadata.Skill>(SkillID);
			// An unknown ID returns before active is cleared, so the lookup repeats every frame.
			if (skillMeta == null)
				return;
			
			target.AddSkill(skillMeta);
		}
		active = false;
	}
}
