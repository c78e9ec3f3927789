/*
 * Waits each physics step, starting on enter, until the SummoningSpell on the target object
 * reports ReachedMarker, then sends summoningEvent and finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.StateMachine)]
	[Tooltip("Check if a character can attack and send an event.")]
	public class CheckMarker : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(SummoningSpell))]
		public FsmOwnerDefault gameObject;

		public FsmEvent summoningEvent;

		private SummoningSpell summoningSpell;

		public override void Reset()
		{
			gameObject = null;
			summoningEvent = null;
		}

        public override void Awake()
        {
            Fsm.HandleFixedUpdate = true;
        }

		public override void OnEnter()
		{
			GameObject go = base.Fsm.GetOwnerDefaultTarget(gameObject);

			summoningSpell = go.GetComponent<SummoningSpell>();

			// Checking on enter lets an already reached marker fire at once, without waiting a
			// physics step.
			DoCheckMarker();
		}

		public override void OnFixedUpdate()
		{
			DoCheckMarker();
		}

		private void DoCheckMarker()
		{
			// Until this becomes true, the action stays active and checks again in OnFixedUpdate.
			if (summoningSpell.ReachedMarker)
			{
				base.Fsm.Event(summoningEvent);
				base.Finish();
				return;
			}
		}
	}
}
