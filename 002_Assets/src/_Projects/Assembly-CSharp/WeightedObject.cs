/// <summary>
/// Holds a mutable integer Weight, set in the constructor, for IWeightedObject.
/// </summary>
public class WeightedObject:IWeightedObject
{
	public WeightedObject(int weight)
	{
		Weight=weight;
	}

	public int Weight{get;set;}
}
