/*
 * Seeded pseudo-random numbers kept in static state. SetSeed resets the seed and the draw counter.
 * Each IRange call advances Seed through ms_rand and maps the result into [min, max). RandCount
 * counts draws since the last SetSeed, so the same seed and the same call order replay the same
 * values. rand_r is a separate generator that works on a seed the caller holds.
 */
using UnityEngine;
using System;
using Diagnostics = System.Diagnostics;

namespace Util
{
	public class Random
	{
		protected static int Seed = 0;
		public static int RandCount = 0;
		public static void SetSeed(int seed)
		{
			Seed = seed;
			RandCount = 0;
		}

		/// <summary>
		/// 현재 시드값을 가져온다.
		/// </summary>
		public static int GetSeed()
		{
			return Seed;
		}

		public static int IRange( int min, int max )
		{
			int result = ms_rand( ref Seed );
			int subV = max - min;
			if( subV == 0 )
				result = 0;
			else
				result %= subV;
				
			result += min;
			return result;
		}
		
		public static float IRange( float min, float max )
		{
			// Works in thousandths, truncating the bounds. For 0.5..1.5 the bounds become
			// 500..1500, and a draw of 1234 gives 1234 % 1000 = 234, plus 500 = 734, returned as
			// 0.734.
			int intMax = (int)(max * 1000);
			int intMin = (int)(min * 1000);
			
			int result = ms_rand( ref Seed );
			int subV = intMax - intMin;
			if( subV == 0 )
				result = 0;
			else
				result %= subV;
				
			result += intMin;
			return result * 0.001f;
		}
		
		/// <param name='seed'>
		/// Seed.
		/// </param>
		public static uint rand_r( ref uint seed )
		{
		    uint next = seed;
		    uint result;
		 
		    next *= 1103515245;
		    next += 12345;
		    // Three steps of the same update contribute 11, 10 and 10 bits, packed by shifting, so
		    // the result is below 2^31. seed is left at the third state, and RandCount is not
		    // touched.
		    result = (uint) (next / 65536) % 2048;
		 
		    next *= 1103515245;
		    next += 12345;
		    result <<= 10;
		    result ^= (uint) (next / 65536) % 1024;
		 
		    next *= 1103515245;
		    next += 12345;
		    result <<= 10;
		    result ^= (uint) (next / 65536) % 1024;
		 
		    seed = next;
		    return result;
		}
		
		/// <param name='seed'>
		/// Seed.
		/// </param>
		public static int ms_rand(ref int seed)
		{
			RandCount++;
			// Multiplication overflow wraps in C#'s default unchecked context. The return keeps
			// only bits 16 to 30 of the new seed.
			seed = seed * 214013 + 2531011;
			
			//   0 ~ 32767 positive only - has a bias towards _upper_ bit
			return ( (seed >> 16) & 32767 );
		}
	}
}
