/*
 * Builds a new array of the same length, filling each slot from the source at the index given by
 * successive UniqueRandomSequence.NextValue calls; null input returns null.
 */
using UnityEngine;
using Framework.Utils;

public static class ArrayExtensions
{	

	public static T[] RandomizeArrayOrder<T>(T[] array)
	{
		if(array == null) return null;

		UniqueRandomSequence sequence = new UniqueRandomSequence (array.Length);

		T[] result = new T[array.Length];

		for(int i = 0; i< result.Length ; i++ )
		{
			result[i] = array[sequence.NextValue];
		}

		return result;
	}

}
