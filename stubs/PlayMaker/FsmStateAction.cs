// Stand-in for PlayMaker's FsmStateAction: the base of a state's action; whoever plays the FSM calls its steps.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public abstract class FsmStateAction
	{
		public Fsm Fsm { get; set; }

		public bool Finished { get; set; }

		public virtual void Reset()
		{
		}

		public virtual void Awake()
		{
		}

		public virtual void OnEnter()
		{
		}

		public virtual void OnUpdate()
		{
		}

		public virtual void OnFixedUpdate()
		{
		}

		public virtual void OnExit()
		{
		}

		public void Finish()
		{
			Finished = true;
		}
	}
}
