/*
 * Inspector panel that sets the user's currencies through tool messages. On the next Update, each
 * ticked flag sends one message with its value, in the order cash, gold, honor, magic beer,
 * rudder, ticket, black rudder. All flags are cleared afterward. Rudder, ticket and black rudder
 * also send a refresh time.
 */
using UnityEngine;

public class _DebugSetCurrency : MonoBehaviour 
{
	public bool Cashactive;
	public int CashValue;
	
	public bool Ticketactive;
	public int TicketValue;
	public int TicketRefreshTimeFromNow;
	
	public bool BlackRudderactive;
	public int BlackRudderValue;
	public int BlackRudderRefreshTimeFromNow;
	
	public bool Goldactive;
	public int GoldValue;
	public bool Honoractive;
	public int HonorValue;
	public bool MagicBeeractive;
	public int MagicBeerValue;
	public bool Rudderactive;
	public int RudderValue;
	public int RudderRefreshTimeFromNow;

	
	// Update is called once per frame
	void Update () 
	{
		if( Cashactive )
		{
			Galrolio.Network.Write(new Message.Module.Tool.SetCash()
			{
				Cash = CashValue,
			}, true);
		}
		if( Goldactive )
		{
			Galrolio.Network.Write(new Message.Module.Tool.SetGold()
			{
				Gold = GoldValue,
			}, true);
		}
		if( Honoractive )
		{
			Galrolio.Network.Write(new Message.Module.Tool.SetHonor()
			{
				Honor = HonorValue,
			}, true);
		}
		if( MagicBeeractive )
		{
			Galrolio.Network.Write(new Message.Module.Tool.SetMagicBeer()
			{
				MagicBeer = MagicBeerValue,
			}, true);
		}
	
		if( Rudderactive )
		{
			Galrolio.Network.Write(new Message.Module.Tool.SetRudder()
			{
				Rudder = RudderValue,
				RefreshTime = System.DateTime.UtcNow.Add(new System.TimeSpan(0, 0, RudderRefreshTimeFromNow)).Ticks,
			}, true);
		}
		if( Ticketactive )
		{
			Galrolio.Network.Write(new Message.Module.Tool.SetTicket()
			{
				Ticket = TicketValue,
				RefreshTime = System.DateTime.UtcNow.Add(new System.TimeSpan(0, 0, TicketRefreshTimeFromNow)).Ticks,
			}, true);
		}
		if( BlackRudderactive )
		{
			Galrolio.Network.Write(new Message.Module.Tool.SetBlackRudder()
			{
				BlackRudder = BlackRudderValue,
				RefreshTime = System.DateTime.UtcNow.Add(new System.TimeSpan(0, 0, BlackRudderRefreshTimeFromNow)).Ticks,
			}, true);
		}
		
		// Every flag clears after the sends, so one activation sends each selected message once.
		Cashactive = false;
		Goldactive = false;
		Honoractive = false;
		MagicBeeractive = false;
		Rudderactive = false;
		BlackRudderactive = false;
		Ticketactive = false;
	}
}
