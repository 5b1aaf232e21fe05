/*
 * Serializable logbook entry of uid, id, difficulty level and chapter, all starting at zero.
 */
using UnityEngine;

namespace SchemaData
{
	[System.Serializable]
	public class Logbook
	{
		[SerializeField]
		public uint Uid = 0;

		[SerializeField]
		public int Id = 0;

		[SerializeField]
		public int DifficultLevel = 0;

		[SerializeField]
		public int Chapter = 0;
	}
}
