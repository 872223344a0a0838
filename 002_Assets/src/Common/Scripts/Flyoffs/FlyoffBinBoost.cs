/*
 * Bin prize flyoff that also carries a BoostType value that can be read and set.
 */
using UnityEngine;

public class FlyoffBinBoost : FlyoffBinPrize
{
	public BoostType BoostType
	{
		get; set;
	}
}
