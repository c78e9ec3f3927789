/*
 * Small conversions: Hash pairs an object array into a Hashtable, and ArrayToList casts an
 * ArrayList's items into a typed list.
 */
using System.Collections;
using System.Collections.Generic;

public static class Utils
{
	/// <summary>
	/// A Hashtable from key, value, key, value...
	/// </summary>
	public static Hashtable Hash(object[] args)
	{
		Hashtable table = new Hashtable();
		// An odd trailing key is dropped: five arguments give two entries.
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}
	
	public static List<T> ArrayToList<T>(this ArrayList list)
	{
		List<T> result = new List<T>();
		foreach (object item in list)
		{
			result.Add((T)item);
		}
		return result;
	}
	
	public static List<Definition> ArrayToList(this ArrayList list)
	{
		return list.ArrayToList<Definition>();
	}
}
