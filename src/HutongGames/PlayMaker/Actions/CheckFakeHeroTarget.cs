/*
 * Picks the next move for a state-machine-driven character each physics step and fires one of the
 * configured events, then finishes the action. OnEnter caches the root transform, the melee and
 * ranged attack components, the vision component and an environment manager shared by all
 * instances; OnFixedUpdate runs DoCheckTarget. The checks run in order: go backward while the root
 * is left of the background's right bound (when vision sees a right-side target or a melee target
 * exists), then melee, then ranged or step backward, then go forward or cooldown. If the chosen
 * event is unassigned, the action returns without finishing and checks again next step.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.StateMachine)]
	[Tooltip("Check if a character can attack and send an event.")]
	public class CheckFakeHeroTarget : FsmStateAction
	{
        [Tooltip("Root.")]
        [RequiredField]
        public FsmOwnerDefault root;

		[RequiredField]
		[Tooltip("Character to check.")]
		[CheckForComponent(typeof(Character))]
		public FsmOwnerDefault gameObject;

        [Tooltip("Vision.")]
        [RequiredField]
        [CheckForComponent(typeof(Vision))]
        public FsmOwnerDefault visionObject;

        [Tooltip("Event to send when needs cooldown.")]
        public FsmEvent cooldownEvent;

		[Tooltip("Event to send when needs melee attack.")]
		public FsmEvent meleeAttackEvent;

        [Tooltip("Event to send when needs ranged attack.")]
        public FsmEvent rangedAttackEvent;

		[Tooltip("Event to send when needs going forward.")]
		public FsmEvent goForwardEvent;

        [Tooltip("Event to send when needs going backward.")]
        public FsmEvent goBackwardEvent;

		[Tooltip("Event to send when needs stepping backward.")]
		public FsmEvent stepBackwardEvent;

        private MeleeAttack meleeAttack;
        private RangedAttack rangedAttack;
        private Vision vision;
        private Transform transform;
        /// <summary>
        /// Set from the selected profile only when Manager.UserProfileManager exists; otherwise it
        /// keeps its earlier value.
        /// </summary>
        private GamePlayMode gamePlayMode;
        /// <summary>
        /// Static, so every instance of this action shares one lookup of the "GameCore" object's
        /// EnvManager.
        /// </summary>
        private static EnvManager envManager;

        public override void Reset()
		{
            root = null;
			gameObject = null;
            visionObject = null;
			cooldownEvent = null;
            meleeAttackEvent = null;
            rangedAttackEvent = null;
			goForwardEvent = null;
			stepBackwardEvent = null;
		}

        public override void Awake()
        {
            // Without this flag OnFixedUpdate is never called and the decision never runs.
            Fsm.HandleFixedUpdate = true;
        }

		public override void OnEnter()
		{
            // The root target must resolve to a GameObject, or GetComponent throws here.
            transform = base.Fsm.GetOwnerDefaultTarget(root).GetComponent<Transform>();

			GameObject go = base.Fsm.GetOwnerDefaultTarget(gameObject);
            meleeAttack = go.GetComponent<MeleeAttack>();
            rangedAttack = go.GetComponent<RangedAttack>();

            GameObject visionGameObject = base.Fsm.GetOwnerDefaultTarget(visionObject);
            vision = visionGameObject.GetComponent<Vision>();

            // The lookup only happens once per run, because the static field keeps the first
            // result.
            if (envManager == null)
            {
                envManager = GameObject.Find("GameCore").GetComponent<EnvManager>();                          
            }
            if(Manager.UserProfileManager != null)
                gamePlayMode = Manager.UserProfileManager.GetSelectedProfile().GameMode;

		}

		public override void OnFixedUpdate()
		{
			DoCheckTarget();
		}

		private void DoCheckTarget()
		{
            // Stays true unless a melee target exists that cannot be attacked yet; true leads to
            // goForwardEvent and false to cooldownEvent.
            bool needCooldown = true;
            if(vision != null && vision.HasRightTarget && envManager!=null)
            {
                // Example: with BgBound.xMax at 100 and the root at x 80, goBackwardEvent fires
                // and no other check runs this step.
                if (transform.position.x < envManager.BgBound.xMax)
                {
                    if (goBackwardEvent != null)
                    {
                        base.Fsm.Event(goBackwardEvent);
                        base.Finish();
                    }
                    return;
                }
            }
            // Because of the else-if below, ranged attack is only considered when there is no
            // melee target.
            if (meleeAttack != null && meleeAttack.HasTarget)
            {
                if (transform.position.x < envManager.BgBound.xMax)
                {
                    if (goBackwardEvent != null)
                    {
                        base.Fsm.Event(goBackwardEvent);
                        base.Finish();
                    }
                    return;
                }
                // This is reached only once the root is at or right of BgBound.xMax.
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
                if (rangedAttack.CanAttack)
                {
                    if (rangedAttackEvent != null)
                    {
                        base.Fsm.Event(rangedAttackEvent);
                        base.Finish();
                    }
                    return;
                }
                // A ranged target whose attack is not ready leads to stepping backward, not to
                // cooldown.
                if (stepBackwardEvent != null)
                {
                    base.Fsm.Event(stepBackwardEvent);
                    base.Finish();
                }
                return;
            }

            if (needCooldown)
            {
                if (goForwardEvent != null)
                {
                    base.Fsm.Event(goForwardEvent);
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
