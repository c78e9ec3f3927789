// Stand-in for PlayMaker's FsmGameObject: holds a GameObject.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class FsmGameObject
	{
		public GameObject Value { get; set; }

		public static implicit operator FsmGameObject(GameObject value)
		{
			return new FsmGameObject { Value = value };
		}
	}
}
