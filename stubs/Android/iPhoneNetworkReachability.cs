// Stand-in for Unity's iPhoneNetworkReachability: how the device reaches the network.
namespace UnityEngine
{
	public enum iPhoneNetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaWiFiNetwork,
	}
}
