/*
 * Formats arrays and dictionaries as brace-wrapped, comma-separated text, such as {1, 2} or {a:1},
 * and returns "null" for a null argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class DebugUtils
{
	public static string ToString(Array array)
	{
		return array == null
			? "null"
			: "{" + String.Join(", ", (from object o in array select o.ToString()).ToArray()) + "}";
	}

	public static string ToString<TKey, TValue>(Dictionary<TKey, TValue> dict)
	{
		return dict == null
			? "null"
			: "{" + String.Join(", ", (from kvp in dict select kvp.Key + ":" + kvp.Value).ToArray()) + "}";
	}
}
