/*
 * Inspector toggle that adds a logbook entry for id to the user's data.
 */
using UnityEngine;


public class _DebugAddUserLogbook : MonoBehaviour 
{
	public int id;
	public bool AddData;
	
	void Update () 
	{
		if(AddData == false)
			return;
		
		Data.Logbook logbook = Data.Logbook.GenerateDataWithSchemaData(id);
		// The Uid is the current entry count, so each new entry takes the next index.
		logbook.Schemadata.Uid = ( uint )UserDataManager.Instance.LogbookDatas.Count;
		UserDataManager.Instance.AddLogbook(logbook.Schemadata);		
		AddData = false;
	}
}
