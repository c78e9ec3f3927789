/*
 * Each physics step while the state is active, it advances the target's PowerAttack cooldown by
 * the frame's delta time. Nothing happens when the target has no PowerAttack.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.StateMachine)]
	[Tooltip(" on a Game Object.")]
	public class CoolDownPowerAttack : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Character to cool down.")]
		public FsmOwnerDefault gameObject;
		private PowerAttack powerAttack;

		public override void Reset()
		{
			gameObject = null;
		}

        public override void Awake()
        {
            Fsm.HandleFixedUpdate = true;
        }

		public override void OnEnter()
		{
			GameObject go = base.Fsm.GetOwnerDefaultTarget(gameObject);
			powerAttack = go.GetComponent<PowerAttack>();
		}

		public override void OnFixedUpdate()
		{
			if (powerAttack != null)
			{
				powerAttack.CoolDown(Time.deltaTime);
			}
		}
	}
}
