/*
 * Each physics step while the state is active, it advances the target's HealingSpell cooldown by
 * the frame's delta time.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.StateMachine)]
	[Tooltip(" on a Game Object.")]
	public class CoolDownHealingSpell : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("Character to cool down.")]
		public FsmOwnerDefault gameObject;
		private HealingSpell healingSpell;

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
			healingSpell = go.GetComponent<HealingSpell>();
		}

		public override void OnFixedUpdate()
		{
			if (healingSpell != null)
			{
				// Inside the fixed-update callback, Time.deltaTime gives Unity's fixed time step.
				healingSpell.CoolDown(Time.deltaTime);
			}
		}
	}
}
