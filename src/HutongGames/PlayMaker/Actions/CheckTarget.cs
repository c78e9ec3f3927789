/*
 * Chooses a character's next combat state each physics step and sends one event, then finishes.
 * OnEnter caches the healing, mighty, power, melee, ranged and idle components from the target.
 * The first check runs on enter only when there is no profile manager or the mode is PVE or
 * FakePVP; otherwise it waits for OnFixedUpdate. Priority runs healing, mighty, power, melee, then
 * ranged. Whatever is left sends noTargetsEvent when nothing holds a target, or cooldownEvent when
 * something waits.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.StateMachine)]
	[Tooltip("Check if a character can attack and send an event.")]
	public class CheckTarget : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Character to check.")]
		[CheckForComponent(typeof(Character))]
		public FsmOwnerDefault gameObject;

        [Tooltip("Event to send when no targets.")]
        public FsmEvent noTargetsEvent;

        [Tooltip("Event to send when needs cooldown.")]
		public FsmEvent cooldownEvent;

		[Tooltip("Event to send when needs healing.")]
		public FsmEvent healingEvent;

		[Tooltip("Event to send when needs melee attack.")]
		public FsmEvent meleeAttackEvent;

		[Tooltip("Event to send when needs mighty attack.")]
		public FsmEvent mightyAttackEvent;

		[Tooltip("Event to send when needs power attack.")]
		public FsmEvent powerAttackEvent;

        [Tooltip("Event to send when needs ranged attack.")]
        public FsmEvent rangedAttackEvent;

        private HealingSpell healingSpell;
        private MeleeAttack meleeAttack;
        private MightyAttack mightyAttack;
        private PowerAttack powerAttack;
        private RangedAttack rangedAttack;
        /// <summary>
        /// Only HasTarget is read from this, to hold off the no-targets event.
        /// </summary>
        protected IdleAction idleAction;

		public override void Reset()
		{
			gameObject = null;
            noTargetsEvent = null;
			cooldownEvent = null;
            meleeAttackEvent = null;
            healingEvent = null;
            mightyAttackEvent = null;
            powerAttackEvent = null;
            rangedAttackEvent = null;
		}

        public override void Awake()
        {
            Fsm.HandleFixedUpdate = true;
        }

        public override void OnEnter()
        {
            GameObject go = base.Fsm.GetOwnerDefaultTarget(gameObject);
            healingSpell = go.GetComponent<HealingSpell>();
            meleeAttack = go.GetComponent<MeleeAttack>();
            mightyAttack = go.GetComponent<MightyAttack>();
            powerAttack = go.GetComponent<PowerAttack>();
            rangedAttack = go.GetComponent<RangedAttack>();
            idleAction = go.GetComponent<IdleAction>();

            if (Manager.UserProfileManager == null || Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE ||
                Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.FakePVP)
            {
                DoCheckTarget();
            }
            else
            {
                //PVP!
            }
        }

		public override void OnFixedUpdate()
		{
			DoCheckTarget();
		}

		private void DoCheckTarget()
		{
            // True means nothing relevant holds a target, which leads to noTargetsEvent. Any false
            // assignment below switches the result to cooldownEvent.
            bool needCooldown = true;
			// A healer that needs to heal but is not ready, or that is being watched, waits in
			// cooldown instead of reporting no targets.
			if (healingSpell != null)
			{
				if (healingSpell.HasTarget)
				{
					if (healingSpell.NeedToUse)
					{
						if (healingSpell.CanAttack)
						{
							base.Fsm.Event(healingEvent);
							base.Finish();
							return;
						}
						needCooldown = false;
					}
					else if (healingSpell.IsBeingWatched)
					{
						needCooldown = false;
					}
				}
				else if (healingSpell.IsBeingWatched)
				{
					needCooldown = false;
				}
			}

            if (mightyAttack != null && mightyAttack.HasTarget)
            {
                // A mighty target that fails this test still prevents the no-targets result.
                if (!mightyAttack.CheckAirUnit && mightyAttack.NeedToUse)
                {
                    base.Fsm.Event(mightyAttackEvent);
                    base.Finish();
                    return;
                }
                needCooldown = false;
            }

            // Unlike the other branches, a power target that does not need the attack leaves
            // needCooldown unchanged.
            if (powerAttack != null && powerAttack.HasTarget)
            {
                if (powerAttack.NeedToUse)
                {
                    base.Fsm.Event(powerAttackEvent);
                    base.Finish();
                    return;
                }
            }

			// Melee is preferred; ranged is only checked when there is no melee target.
			if (meleeAttack != null && meleeAttack.HasTarget)
			{
				if(meleeAttack.CanAttack)
				{
                    if (meleeAttackEvent != null)
                    {
                        base.Fsm.Event(meleeAttackEvent);
                        base.Finish();
                    }
					return;
				}
				needCooldown = false;
			}
            else if (rangedAttack != null && rangedAttack.HasTarget)
            {
                if(rangedAttack.CanAttack)
                {
                    if (rangedAttackEvent != null)
                    {
                        base.Fsm.Event(rangedAttackEvent);
                        base.Finish();
                    }
                    return;
                }
                needCooldown = false;
            }

            // An idle target alone is enough to choose cooldown over no targets.
            if(idleAction != null)
            {
                if(idleAction.HasTarget)
                    needCooldown = false;
            }

            if (needCooldown)
            {
                if (noTargetsEvent != null)
                {
                    base.Fsm.Event(noTargetsEvent);
                    base.Finish();
                }
            }
            else if (cooldownEvent != null)
			{
				base.Fsm.Event(cooldownEvent);
				base.Finish();
			}
		}
	}
}
