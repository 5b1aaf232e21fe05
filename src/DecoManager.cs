/*
 * Keeps a registry of decoration objects and builds new ones from ShipDeco table rows. The new
 * objects are taken from the ship pool. RegisterDeco ignores duplicates, RemoveDeco ignores absent
 * entries, and Update strips null entries each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using Metadata;

public class DecoManager : MonoBehaviour 
{
	public static DecoManager Instance = null;
	public List<DecoObject> decoObjList = new List<DecoObject>();	
	
	public DecoManager()
	{
		Instance = this;
	}
	
	void Start () {
	
	}
	
	void Update () 
	{
		while(decoObjList.Contains( null ) )
		{
			decoObjList.Remove( null );
		}
	}
	
	public void RegisterDeco(DecoObject c)
	{
		if( decoObjList.Contains(c))
		{
			return;	
		}
		decoObjList.Add(c);	
	}
	
	//자원정리
	public void RemoveDeco( DecoObject c)
	{
		if( !decoObjList.Contains(c))
		{
			return;	
		}		
		
		decoObjList.Remove(c);
	}
	
	public static DecoObject AddDeco(int tableID)
	{		
		
		ShipDeco metadata = TableDataManager.GetMetadata<ShipDeco> (tableID);
		return AddDeco (metadata);
	}

	internal static DecoObject AddDeco (ShipDeco metadata)
	{
		// The pooled transform's DecoObject component is initialized with the same metadata that
		// was used to allocate it.
		Transform newShip = ShipPool.Instance.Alloc (metadata);
		GameObject gamObj = newShip.gameObject;
		
		DecoObject ship = gamObj.GetComponent<DecoObject>();
		
		ship.Init (metadata);
		return ship;
	}
}
