// Stand-in for Unity's iPhoneSettings: reports no network unless a test sets it.
namespace UnityEngine
{
	public static class iPhoneSettings
	{
		public static iPhoneNetworkReachability internetReachability { get; set; }
	}
}
