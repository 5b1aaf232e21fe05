/*
 * Adds list swapping, in-place shuffling, and a stream copy that reads through one shared
 * 65535-byte buffer reused by every call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Extensions
{
	public static byte[] buffer = new byte[65535];

	public static void Swap(this System.Collections.IList list, int i, int j)
	{
		var temp = list[i];
		list[i] = list[j];
		list[j] = temp;
	}

	public static void Shuffle(this System.Collections.IList list)
	{
		// Each position swaps with a random index from itself to the end; Unity's integer
		// Random.Range excludes the upper bound.
		for (int i = 0; i < list.Count; i++)
			list.Swap(i, UnityEngine.Random.Range(i, list.Count));
	}

	public static void CopyTo(this System.IO.Stream input, System.IO.Stream output)
	{
		while (true)
		{
			var bytess = input.Read(buffer, 0, buffer.Length);
			if (bytess <= 0)
				break;

			output.Write(buffer, 0, bytess);
		}
	}
}
