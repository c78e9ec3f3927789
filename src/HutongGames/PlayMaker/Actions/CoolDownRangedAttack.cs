/*
 * Cools down the target's RangedAttack on each physics step while its state is active. Awake
 * enables fixed updates, OnEnter caches the component, and OnFixedUpdate passes the step's time to
 * CoolDown.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.StateMachine)]
	[Tooltip(" on a Game Object.")]
	public class CoolDownRangedAttack : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("Character to cool down.")]
		public FsmOwnerDefault gameObject;
		private RangedAttack rangedAttack;

		public override void Reset()
		{
			gameObject = null;
		}

        public override void Awake()
        {
            // PlayMaker calls OnFixedUpdate only once this is true.
            Fsm.HandleFixedUpdate = true;
        }

		public override void OnEnter()
		{
			GameObject go = base.Fsm.GetOwnerDefaultTarget(gameObject);
			rangedAttack = go.GetComponent<RangedAttack>();
		}

		public override void OnFixedUpdate()
		{
			if (rangedAttack != null)
			{
				// In a fixed step, Time.deltaTime yields the fixed timestep.
				rangedAttack.CoolDown(Time.deltaTime);
			}
		}
	}
}
