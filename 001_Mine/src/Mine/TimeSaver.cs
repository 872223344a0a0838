/*
 * Static helpers that store DateTime and TimeSpan values in PlayerPrefs as strings. The load
 * methods return the caller's default when the key is missing or its value won't parse.
 */
using UnityEngine;
using System;

public static class TimeSaver
{
	#region Interface

	public static DateTime load_date(string key, DateTime default_date)
	{
		// A date is stored as the decimal text of its ToBinary long, which keeps its DateTimeKind;
		// encoding the default the same way makes a missing key decode to default_date.
		long to_binary = default_date.ToBinary();
		string date_binary = PlayerPrefs.GetString(key, to_binary.ToString());

		if (long.TryParse(date_binary, out to_binary))
		{
			try
			{
				// FromBinary throws on invalid values; the exception is caught and the default is
				// returned instead.
				return DateTime.FromBinary(to_binary);
			}
			catch (Exception) {}
		}

		return default_date;
	}

	public static void save_date(string key, DateTime date)
	{
		PlayerPrefs.SetString(key, date.ToBinary().ToString());
	}

	public static TimeSpan load_time_span(string key, TimeSpan default_time) 
	{
		// Stored in TimeSpan's ToString form, so 1 day 2 hours becomes "1.02:00:00", which
		// TryParse reads back.
		string time_span_string = PlayerPrefs.GetString(key, default_time.ToString());

		TimeSpan time_span;
		if (TimeSpan.TryParse(time_span_string, out time_span))
		{
			try
			{
				return time_span;
			}
			catch (Exception) {}
		}

		return default_time;
	}

	public static void save_time_span(string key, TimeSpan time)
	{
		PlayerPrefs.SetString(key, time.ToString());
	}

	public static bool has_data(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static void delete_data(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}

	#endregion
}
