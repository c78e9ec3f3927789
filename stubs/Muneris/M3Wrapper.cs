// Stand-in for the Muneris offers bridge M3Wrapper: has no offers, takes no purchase, delivers no credits; records the actions completed.
using System.Collections.Generic;
using UnityEngine;

namespace Muneris
{
	public class M3Wrapper : MonoBehaviour
	{
		public List<string> completedActions = new List<string>();

		public bool ShowingFeatureTakeover
		{
			get { return false; }
		}

		public bool HasOffers()
		{
			return false;
		}

		public void ShowOffers()
		{
		}

		public void GetCreditsAndMessages()
		{
		}

		public void CompleteAction(string actionName)
		{
			completedActions.Add(actionName);
		}
	}
}
