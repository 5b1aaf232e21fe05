/*
 * Holds the MastType enum of mast kinds, with Unknown listed last.
 */
namespace Enums {
  public class ShipObj {

	public enum MastType {
	  Mast,
	  Yard,
	  FlagYard,
	  WatchTower,

	  Unknown,
	}
  }
}
