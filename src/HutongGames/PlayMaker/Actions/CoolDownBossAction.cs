/*
 * Cools down the owner's BossAction each physics step while its state is active. Awake turns on
 * fixed-update handling, OnEnter caches the component, and OnFixedUpdate passes the step's time to
 * CoolDown.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.StateMachine)]
	[Tooltip(" on a Game Object.")]
	public class CoolDownBossAction : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("Character to cool down.")]
		public FsmOwnerDefault gameObject;
        private BossAction bossAction;
		
		public override void Reset()
		{
			gameObject = null;
		}

        public override void Awake()
        {
            // PlayMaker calls OnFixedUpdate only when this flag is set.
            Fsm.HandleFixedUpdate = true;
        }

		public override void OnEnter()
		{
			GameObject owner = base.Fsm.GetOwnerDefaultTarget(gameObject);
            bossAction = owner.GetComponent<BossAction>();
		}

		public override void OnFixedUpdate()
		{
            if (bossAction != null)
            {
                // Inside a fixed step, Unity's Time.deltaTime returns the fixed timestep.
                bossAction.CoolDown(Time.deltaTime);
            }
		}
	}
}
