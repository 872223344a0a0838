/*
 * Picks one list element at random, with odds proportional to its weight. Negative weights count
 * as zero. An empty list or a zero total weight gives the default value.
 */
using System.Collections.Generic;

public static class WeightedObjectHelper
{
	public static T get_random_object<T>(IList<T> objects) where T : IWeightedObject
	{
		if(objects.Count<=0)
		{
			return default(T);
		}
		int totalWeight=0;
		for(int i=0;i<objects.Count;i++)
		{
			totalWeight+=UnityEngine.Mathf.Max(objects[i].Weight,0);
		}
		if(totalWeight==0)
		{
			return default(T);
		}
		// Range excludes totalWeight. With weights 2,0,3, a draw of 0 or 1 returns the first item
		// and a draw of 2 to 4 returns the third. A zero-weight item never takes subWeight below
		// zero.
		int subWeight=UnityEngine.Random.Range(0,totalWeight);
		for(int i=0;i<objects.Count;i++)
		{
			subWeight-=UnityEngine.Mathf.Max(objects[i].Weight,0);
			if(subWeight<0)
			{
				return objects[i];
			}
		}
		return default(T);
	}

	public static T get_random_weighted_entry<T>(this IList<T> source) where T : IWeightedObject
	{
		return get_random_object(source);
	}
}
