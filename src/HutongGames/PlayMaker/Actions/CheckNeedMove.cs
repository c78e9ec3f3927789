/*
 * Each frame compares whether the character has a move direction against the wanted value and
 * sends sendEvent, then finishes, once they match. The check runs in OnUpdate, so it runs once per
 * frame rather than once per physics step.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.StateMachine)]
	[Tooltip("Check if a character need move and send an event.")]
	public class CheckNeedMove : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("Character to check.")]
		public FsmOwnerDefault gameObject;

		[Tooltip("Need or not?")]
		public FsmBool yesOrNo;
		
		[Tooltip("Event to send.")]
		public FsmEvent sendEvent;

		private Character character;
        private SkeletonAnimation charAnimation;

		public override void Reset()
		{
			gameObject = null;
			yesOrNo = null;
			sendEvent = null;
		}

		public override void OnEnter()
		{
			GameObject go = base.Fsm.GetOwnerDefaultTarget(gameObject);
			character = go.GetComponent<Character>();

			DoCheckNeedMove();
		}

		public override void OnUpdate()
		{
			DoCheckNeedMove();
		}

		private void DoCheckNeedMove()
		{
            // With yesOrNo true the event fires once MoveDirection is not None; with yesOrNo false
            // it fires once MoveDirection is None.
            if (character != null && (character.MoveDirection == Character.Direction.None) != yesOrNo.Value)
                if (!character.CharAnimation.animationName.Equals("Knockdown") || !yesOrNo.Value)
                {
				    base.Fsm.Event(sendEvent);
				    base.Finish();
				}
		}
	}
}
