/*
 * Uses the UnitTest framework to check that AppIDs resolves one ID to a non-empty string, and a
 * list ID to a non-empty list.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppIDsUnitTest : UnitTest.TestCase
{
	[UnitTest.UnitTestMethod]
	public void validate_string_id()
	{
		string value = AppIDs.get_string_id(ValidAppIDs.InternalCrossPromotionID);

		UnitTest.Assert.isTrue(!string.IsNullOrEmpty(value), "App IDs string id check");
	}

	[UnitTest.UnitTestMethod]
	public void validate_string_id_list()
	{
		List<string> id_list = AppIDs.get_string_id_list(ValidAppIDs.MarketplaceSKU);

		UnitTest.Assert.isNotNull(id_list, "App IDs string list check");
		UnitTest.Assert.isTrue((id_list.Count > 0), "App IDs string list length check");

		// A single null or empty entry fails the check, even when the other entries are valid.
		foreach (string item in id_list)
		{
			UnitTest.Assert.isTrue(!string.IsNullOrEmpty(item), "AppIds, string list contents check");
		}
	}
}
