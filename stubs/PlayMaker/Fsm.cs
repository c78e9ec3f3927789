// Stand-in for PlayMaker's Fsm: holds the owner and the int variables, and records the last event sent to it.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		readonly Dictionary<string, FsmInt> ints = new Dictionary<string, FsmInt>();

		public Fsm(GameObject owner)
		{
			Owner = owner;
		}

		public GameObject Owner { get; private set; }

		public bool HandleFixedUpdate { get; set; }

		public FsmEvent LastEvent { get; private set; }


		// The chosen GameObject when one is set, else the owner.
		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			if (ownerDefault != null && ownerDefault.GameObject != null && ownerDefault.GameObject.Value != null)
				return ownerDefault.GameObject.Value;
			return Owner;
		}

		public void Event(FsmEvent fsmEvent)
		{
			LastEvent = fsmEvent;
		}

		// A variable not yet held is made with the value 0.
		public FsmInt GetFsmInt(string name)
		{
			FsmInt variable;
			if (!ints.TryGetValue(name, out variable))
			{
				variable = new FsmInt();
				ints[name] = variable;
			}
			return variable;
		}
	}
}
