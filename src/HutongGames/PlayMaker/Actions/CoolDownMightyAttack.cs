/*
 * Cools down the target's MightyAttack on each physics step while its state is active. Awake
 * enables fixed updates, OnEnter caches the component, and OnFixedUpdate gives CoolDown the step's
 * time.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.StateMachine)]
	[Tooltip(" on a Game Object.")]
	public class CoolDownMightyAttack : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("Character to cool down.")]
		public FsmOwnerDefault gameObject;
		private MightyAttack mightyAttack;

		public override void Reset()
		{
			gameObject = null;
		}

        public override void Awake()
        {
            // Without this flag, PlayMaker skips OnFixedUpdate for this FSM.
            Fsm.HandleFixedUpdate = true;
        }

		public override void OnEnter()
		{
			GameObject go = base.Fsm.GetOwnerDefaultTarget(gameObject);
			mightyAttack = go.GetComponent<MightyAttack>();
		}

		public override void OnFixedUpdate()
		{
			if (mightyAttack != null)
			{
				// Called from a fixed step, so Time.deltaTime is the fixed timestep.
				mightyAttack.CoolDown(Time.deltaTime);
			}
		}
	}
}
