/*
 * Adds two random reorderings built on Unity's Random: Randomize returns a new ordering without
 * touching the source, while Shuffle swaps list elements in place.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Extensions {
	public static IEnumerable<T> Randomize<T>(this IEnumerable<T> source)
	{
	    return source.OrderBy((item) => RandomKey(item));
	}

	public static void Shuffle<T>(this IList<T> list) 
	{
	    int n = list.Count;   
	    while (n > 1) 
	    {
	        int k = Random.Range(0,n) % n;
	        n--;
	        T value = list[k];
	        list[k] = list[n];
	        list[n] = value;
	    }
	}
	
	private static float RandomKey<T>(T item) {
		return Random.value;
	}
}
