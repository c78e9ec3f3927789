using UnityEngine;

namespace Stage.Logging
{
	public class Assertion
	{
		/// <summary>
		/// Reports a failed assertion through the log and goes on.
		/// </summary>
		public static void Assert(bool condition, string message)
		{
			if (!condition)
			{
				Debug.LogError("Assertion failed: " + message);
			}
		}
	}
}
