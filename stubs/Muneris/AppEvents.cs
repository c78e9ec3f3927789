// Stand-in for Muneris analytics AppEvents: records each reported event and sends nothing.
using System.Collections;
using System.Collections.Generic;

namespace Muneris.AppEvent
{
	public static class AppEvents
	{
		public static readonly List<KeyValuePair<string, Hashtable>> reported = new List<KeyValuePair<string, Hashtable>>();

		public static void Report(string eventName, Hashtable args)
		{
			reported.Add(new KeyValuePair<string, Hashtable>(eventName, args));
		}
	}
}
