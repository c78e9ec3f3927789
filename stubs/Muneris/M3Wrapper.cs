// Stand-in for the Muneris offers bridge M3Wrapper: has no offers, takes no purchase, delivers no credits, and reports no action.
using UnityEngine;

namespace Muneris
{
	public class M3Wrapper : MonoBehaviour
	{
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
		}
	}
}
