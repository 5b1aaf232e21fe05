/*
 * Base component exposing a transform's position as 2D local or world coordinates, plus a dispose
 * type and object level.
 */
using UnityEngine;

public class ObjInterface : MonoBehaviour
{
	[SerializeField]
	public Collider AddedCollider;

	[SerializeField]
	protected Enums.MapObj.DisposeType disposeType;

	//EditorMap
	public bool isMaptool = false;
	public MaptoolColliderBox boxCollider_Maptool;

	[SerializeField]
	protected int objectLv = 1;
	public Vector2 GetPos()
	{
		return transform.localPosition;
	}
	public Vector2 GetWorldPos()
	{
		return transform.position;
	}

	/// <summary>
	/// The 2D setters keep the current z, since a Vector2 carries none.
	/// </summary>
	public virtual void SetPos(Vector2 pos)
	{
		Vector3 p = pos;
		p.z = transform.localPosition.z;
		transform.localPosition = p;
	}
	public virtual void SetWorldPos(Vector2 pos)
	{
		Vector3 p = pos;
		p.z = transform.position.z;
		transform.position = p;
	}
	public Enums.MapObj.DisposeType GetDisposeType()
	{
		return disposeType;
	}

	public virtual void CalcLv(int lv)
	{
		objectLv = lv;
	}
}
