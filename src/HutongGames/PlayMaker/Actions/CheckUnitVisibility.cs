/*
 * On state entry, reads IsVisible from the target's Unit component and sends visibleEvent or
 * invisibleEvent to the FSM. Nothing is sent when the target is missing, has no Unit, or when the
 * event for the chosen branch is unset. The action never calls Finish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.StateMachine)]
	[Tooltip(" on a Game Object.")]
	public class CheckUnitVisibility : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Unit))]
		[Tooltip("Character to cool down.")]
		public FsmOwnerDefault gameObject;

		[Tooltip("Event to send when visible.")]
		public FsmEvent visibleEvent;

		[Tooltip("Event to send when invisible.")]
		public FsmEvent invisibleEvent;

		public override void Reset()
		{
			gameObject = null;
			visibleEvent = null;
			invisibleEvent = null;
		}

		public override void OnEnter()
		{
			GameObject go = base.Fsm.GetOwnerDefaultTarget(gameObject);
			if (go != null)
			{
				Unit unit = go.GetComponent<Unit>();
				if (unit != null)
				{
					// Visibility is sampled once, on entry, and is not rechecked while the state
					// stays active.
					if (unit.IsVisible)
					{
						if (visibleEvent != null)
						{
							base.Fsm.Event(visibleEvent);
						}
					}
					else if (invisibleEvent != null)
					{
						base.Fsm.Event(invisibleEvent);
					}
				}
			}
		}
	}
}
