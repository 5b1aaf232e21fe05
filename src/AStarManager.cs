/*
 * Keeps a reusable pool of SAStarData objects: Init fills it with 500, GetAstarData hands one out,
 * UnuseAstarData returns one, and Reset makes every tracked object available again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Util;
using Util.AStar;

public class AStarManager : MonoBehaviour
{
	private Queue<SAStarData> queAstarData = new Queue<SAStarData>();

	[SerializeField]
	private List<SAStarData> listAstar = new List<SAStarData>();

	public static AStarManager Instance;

	public AStarManager()
	{
		Instance = this;
	}

	void Start()
	{
		Init();
	}

	public void Init()
	{
		for (int i = 0; i < 500; ++i)
		{
			var astarData = new SAStarData();
			this.UnuseAstarData(astarData);
			listAstar.Add(astarData);		
		}
	}

	public void Reset()
	{
		// Reset re-queues every object in listAstar, including ones still handed out, so callers
		// must stop using earlier results first.
		queAstarData.Clear();
		for (int i = 0; i < listAstar.Count; ++i)
		{
			queAstarData.Enqueue(listAstar[i]);
		}	
	}

	public void UnuseAstarData (SAStarData data)
	{
		queAstarData.Enqueue(data);
	}

	public SAStarData GetAstarData()
	{
		SAStarData data = null;

		if (queAstarData.Count > 0)
			data = queAstarData.Dequeue();

		if(data == null)
		{
			data = new SAStarData();
			listAstar.Add(data);
		}

		return data;
	}
}
