/*
 * Inspector fields only; with no methods here, setting AddData triggers nothing.
 */
using UnityEngine;

public class _DebugAddUserShip : MonoBehaviour 
{	
	public int id;
	public bool AddData;
}
