/*
 * On state entry, fires the configured event on its own state machine to trigger a transition.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Material)]
	[Tooltip("Control a character.")]
	public class InitGame : FsmStateAction
	{
		public FsmEvent sendEvent;
		public InitGame()
		{
		}

		override public void Reset()
		{
			sendEvent = null;
		}

		override public void OnEnter()
		{
			// Reset clears the event; left null, entering does nothing.
			if (sendEvent != null)
				Fsm.Event (sendEvent);
		}
	}
}
