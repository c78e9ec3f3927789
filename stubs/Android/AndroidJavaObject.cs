// Stand-in for Unity's AndroidJavaObject: there is no Java side here; it only names a class.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className)
		{
			this.className = className;
		}

		public string className { get; private set; }
	}
}
