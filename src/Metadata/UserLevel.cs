/*
 * Table row keyed by account level listing pirate, map object and cannon levels, gunpowder
 * recharge, and flags for each mast, yard and flag yard size.
 */
namespace Metadata
{
	public class UserLevel : Metadata
	{
		[Key] public readonly int Lv;
		public readonly int PiratesLv;
		public readonly int MapObjectLv;
		public readonly bool Mast_Short;
		public readonly bool Mast_Middle;
		public readonly bool Mast_Large;
		public readonly bool Mast_WatchTower;
		public readonly bool Yard_Short;
		public readonly bool Yard_Middle;
		public readonly bool Yard_Large;
		public readonly bool FlagYard_Short;
		public readonly bool FlagYard_Middle;
		public readonly bool FlagYard_Large;		
		public readonly int CannonLv;
		public readonly int GunpowderRecharge;
	}
}
