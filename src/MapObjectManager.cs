/*
 * Keeps a registry of map objects and creates new ones from MapObject table rows. AddMapObject
 * takes a pooled transform and resets it to the origin with unit scale and no rotation. It then
 * activates the transform, fetches the component named by the metadata's Type, and initializes it.
 * TerminateAllMapObject destroys each live entry, working from a copy of the list, and then
 * empties the list.
 */
using UnityEngine;
using System.Collections.Generic;
using Metadata;

public class MapObjectManager : MonoBehaviour 
{
	public static MapObjectManager Instance = null;
	public List<MapObject> mapObjList = new List<MapObject>();	
	
	public MapObjectManager()
	{
		Instance = this;
	}
	
	void Start () {
	
	}
	
	void Update () 
	{
		while(mapObjList.Contains( null ) )
		{
			mapObjList.Remove( null );
		}
	}
	
	public void RegisterMapObj(MapObject c)
	{
		if( mapObjList.Contains(c))
		{
			return;	
		}
		mapObjList.Add(c);	
	}
	
	//자원정리
	public void RemoveMapObj( MapObject c)
	{
		if( !mapObjList.Contains(c))
		{
			return;	
		}		
		
		mapObjList.Remove(c);
	}
	
	public static MapObject AddMapObject(int tableID)
	{		
		Metadata.MapObject metadata = TableDataManager.GetMetadata<Metadata.MapObject>( tableID );
		// An unknown table id returns null before anything is taken from the pool.
		if (metadata == null)
		{
			return null;
		}
		
		return AddMapObject( metadata );
	}

	internal static MapObject AddMapObject (Metadata.MapObject metadata)
	{
		Transform newShip = ShipPool.Instance.Alloc (metadata);
		newShip.parent = null;
		newShip.localPosition = Vector3.zero;
		newShip.localScale = Vector3.one;
		newShip.localRotation = Quaternion.Euler(0,0,0);
		
		MapObject mapObject = newShip.gameObject.GetComponent( metadata.Type ) as MapObject;
		newShip.gameObject.SetActive (true);
		mapObject.Metadata = metadata;
		mapObject.Init ();
		return mapObject;
	}

	public void TerminateAllMapObject()
	{
		// Iterating a snapshot keeps any change that Destroy makes to mapObjList from breaking the
		// loop.
		List<MapObject> copy = new List<MapObject>();
		foreach( MapObject m in mapObjList )
		{
			copy.Add( m );
		}

		foreach( MapObject m in copy )
		{
			if( m == null )
			{
				continue;
			}

			m.transform.parent = null;

			m.Destroy();
		}

		// Clearing at the end leaves the list empty even when Destroy did not unregister an entry.
		mapObjList.Clear();
	}
}
