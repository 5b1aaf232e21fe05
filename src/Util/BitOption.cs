/*
 * Static helpers that treat an int as a set of bit flags. An option number selects one bit, and
 * that bit can be added to a mask, removed from it or tested against it.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.Xml.Serialization;

namespace Util
{
	public class BitOption
	{
		public static int GetBitOption( int num )
		{
			// num is a bit index, so 3 gives 8. C# uses only the low five bits of num, so 32 gives
			// 1 again.
			return 0x01 << num;
		}
		public static int AddOptionToMask( int maske, int num )
		{
			maske = CombineMask( maske, GetBitOption( num ) );
			return maske;
		}
		public static int RemoveOptionToMask( int maske, int num )
		{
			maske = RemoveMaskFromMask( maske, GetBitOption( num ) );
			
			return maske;
		}
		public static bool CheckMask( int mask, int value )
		{
			return ( CullMask( mask, value ) != 0x00 );
		}
		
		public static int CombineMask( int mask1, int mask2 )
		{
			return ( mask1 | mask2 );
		}
		
		public static int CullMask( int mask1, int mask2 )
		{
			return ( mask1 & mask2 );
		}
		public static int RemoveMaskFromMask( int mask1, int mask2 )
		{
			// Subtracts only the bits both masks share, so bits of mask2 that are absent from
			// mask1 leave it unchanged. For example, 0b0110 minus (0b0110 & 0b0011 = 0b0010) gives
			// 0b0100.
			return ( mask1 - CullMask( mask1, mask2 ) );
		}
	}
}
