using UnityEngine;

/// <summary>
/// This is a plain mutable holder. Nothing here checks the fields or ties them to each other.
/// </summary>
public class verts
{
	public Vector3 pos;
	public float angle;
	public int location;
}
