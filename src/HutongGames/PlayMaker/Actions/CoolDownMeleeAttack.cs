/*
 * Cools down the target's MeleeAttack once per physics step while its state is active. Awake
 * enables fixed updates, OnEnter caches the component, and OnFixedUpdate hands the step's time to
 * CoolDown.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.StateMachine)]
	[Tooltip(" on a Game Object.")]
	public class CoolDownMeleeAttack : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("Character to cool down.")]
		public FsmOwnerDefault gameObject;
		private MeleeAttack meleeAttack;

		public override void Reset()
		{
			gameObject = null;
		}

        public override void Awake()
        {
            // Needed so PlayMaker calls OnFixedUpdate at all.
            Fsm.HandleFixedUpdate = true;
        }

		public override void OnEnter()
		{
			GameObject go = base.Fsm.GetOwnerDefaultTarget(gameObject);
			meleeAttack = go.GetComponent<MeleeAttack>();
		}

		public override void OnFixedUpdate()
		{
			if (meleeAttack != null)
			{
				// Time.deltaTime here equals Unity's fixed timestep.
				meleeAttack.CoolDown(Time.deltaTime);
			}
		}
	}
}
