/*
 * Runs in edit mode as well. Update only clears createSpine, so the other fields are just stored.
 */
using UnityEngine;
using Spine;

[ExecuteInEditMode]
public class _DebugCreateSpine : MonoBehaviour 
{
	public string SkeletonPath;
	public string AtlasPath;
	public bool createSpine;
	[Tooltip("True:Create new SpineObject \nFalse:Create child spine of last SpineObject")]
	public bool createObject;
	public Transform Parent;
	public SpineObject SpineObject;

	void Update () 
	{
		createSpine = false;
	}
}
