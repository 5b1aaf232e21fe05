using UnityEngine;
using Metadata;

/// <summary>
/// Decoration on a ship floor or yard. ShipPool builds the object with its touch collider; Init
/// fills it from one ShipDeco row and puts the decoration model under it.
/// </summary>
public class DecoObject : ObjInterface
{
	public ShipDeco Metadata;

	private GameObject model;

	public void Init(ShipDeco metadata)
	{
		Metadata = metadata;
		disposeType = metadata.Dispose;

		GameObject prefab = ResourceManagerNew.Instance.Load<GameObject>("deco_prefab.unity3d", metadata.Prefab);
		model = Instantiate(prefab);
		model.transform.SetParent(transform, false);

		DecoManager.Instance.RegisterDeco(this);
	}

	public void Destroy()
	{
		DecoManager.Instance.RemoveDeco(this);
		Destroy(model);
		Metadata = null;
		ShipPool.Instance.Dealloc(gameObject);
	}
}
