/*
 * Inspector toggle: setting active sends one CreateCharacter message with ID, WeaponID and Exp,
 * then the flag clears.
 */
using UnityEngine;
using Util;

public class _DebugAddCardForServer : MonoBehaviour
{
	public bool active;
	public int ID;
	public int WeaponID;
	public int Exp;
	
	// Update is called once per frame
	void Update () 
	{
		if(active)
		{
			Galrolio.Network.Write(new Message.Module.Tool.CreateCharacter() { Id = ID, Weapon = WeaponID, Exp = Exp }, true);
		}
		active = false;
	}
}
