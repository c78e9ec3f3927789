// Stand-in for Unity's AndroidJavaObject: there is no Java side here; it holds nothing.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className)
		{
		}
	}
}
