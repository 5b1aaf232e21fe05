/*
 * Serializable colosseum rank and score, both starting at zero.
 */
using System;

namespace SchemaData
{
	[Serializable]
	public class Colosseum
	{
		public int Rank = 0;
		public int Score = 0;
	}
}
