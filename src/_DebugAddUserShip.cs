using UnityEngine;
using Caspian.DBTable.CBN;

public class _DebugAddUserShip : MonoBehaviour 
{	
	public int id;
	public bool AddData;
}
