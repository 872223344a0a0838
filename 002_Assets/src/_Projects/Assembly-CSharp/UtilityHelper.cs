/*
 * Picks a random list entry, weighting lower positive Utility values as more likely. Entries with
 * zero or negative Utility are never picked unless the list holds exactly one entry.
 */
using System.Collections.Generic;

public static class UtilityHelper
{
	public static T get_random_object<T>(this IList<T> objects) where T : IUtilityObject
	{
		if(objects==null)
		{
			return default(T);
		}
		if(objects.Count<=0)
		{
			return default(T);
		}
		if(objects.Count==1)
		{
			return objects[0];
		}
		float minPosUtil=float.MaxValue;
		float maxPosUtil=0.0f;
		for(int i=0;i<objects.Count;i++)
		{
			if(objects[i].Utility==0.0f)
				continue;
			minPosUtil=UnityEngine.Mathf.Min(UnityEngine.Mathf.Max(objects[i].Utility,0.0f),minPosUtil);
			maxPosUtil=UnityEngine.Mathf.Max(objects[i].Utility,maxPosUtil);
		}
		// Each weight is offset minus Utility, which inverts the range: utilities 1 and 3 give an
		// offset of 4 and weights of 3 and 1.
		float offset=minPosUtil+maxPosUtil;
		float totalWeight=0.0f;
		for(int i=0;i<objects.Count;i++)
		{
			if(objects[i].Utility<=0.0f)
				continue;
			totalWeight+=UnityEngine.Mathf.Max(offset-objects[i].Utility,0.0f);
		}
		if(totalWeight<=0.0f)
		{
			return default(T);
		}
		// Walks the same weights in order and returns the entry whose share covers the drawn
		// value.
		float subWeight=UnityEngine.Random.Range(0.0f,totalWeight);
		for(int i=0;i<objects.Count;i++)
		{
			float util=UnityEngine.Mathf.Max(objects[i].Utility,0.0f);
			if(util==0.0f)
				continue;
			subWeight-=offset-util;
			if(subWeight<=0.0f)
			{
				return objects[i];
			}
		}
		return default(T);
	}

	public static T get_random_utility_entry<T>(this IList<T> source) where T : IUtilityObject
	{
		return get_random_object(source);
	}
}
