/*
 * Serializable ship state: id, power, accuracy and impact levels, and equipped card uids in a list
 * that starts empty.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace SchemaData
{
	[Serializable]
	public class Ship
	{
		[SerializeField]
		public int Id = 0;
		[SerializeField]
		public int PowerLevel = 0;
		[SerializeField]
		public int AccuracyLevel = 0;
		[SerializeField]
		public int ImpactLevel = 0;
		[SerializeField]
		public List<uint> EquipCardUIDs = new List<uint>();
	}
}
