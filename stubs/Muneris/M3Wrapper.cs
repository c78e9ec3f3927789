// Stand-in for the Muneris offers bridge M3Wrapper: has no offers, takes no purchase, delivers no credits; records the calls.
using System.Collections.Generic;
using UnityEngine;

namespace Muneris
{
	public class M3Wrapper : MonoBehaviour
	{
		public int showOffersCount;
		public int getCreditsAndMessagesCount;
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
			showOffersCount++;
		}

		public void GetCreditsAndMessages()
		{
			getCreditsAndMessagesCount++;
		}

		public void CompleteAction(string actionName)
		{
			completedActions.Add(actionName);
		}
	}
}
