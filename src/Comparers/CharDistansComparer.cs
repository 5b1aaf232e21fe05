/*
 * Orders characters by squared distance from a fixed point, nearest first, and sorts null
 * characters ahead of all others.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Comparers {
	class CharDistansComparer : IComparer<Character> {
		private Vector3 cc;
		
		public CharDistansComparer(Vector3 cc) {
			this.cc = cc;
		}
		
		public int Compare(Character pA, Character pB) {
			if(pA == null) return (pB == null) ? 0 : (-1);
			if(pB == null) return  (1);
			// Squared lengths rank the same way as true distances, so no square root is needed.
			float distA = (cc - (Vector3)pA.GetWorldPos()).sqrMagnitude;
			float distB = (cc - (Vector3)pB.GetWorldPos()).sqrMagnitude;
			if(distA > distB)
				return (1);
			else if(distA < distB)
				return (-1);
			else return (0);
		}
	}
}
