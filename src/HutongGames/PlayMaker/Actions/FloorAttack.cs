/*
 * Moves a boss between floors for a floor attack loop, using the state's enter and exit to count
 * passes. Awake and the first entry park the boss's parent at resetPos. When chasing, the boss can
 * be centered on the summoned hero's floor, and loopCount is set to the floors above. Each exit
 * decrements loopCount; a later entry recenters on the next floor. When the count is spent, it
 * clears startLoop, resets the boss cooldown and sends sendIdleEvent.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.StateMachine)]
	[Tooltip(" on a Game Object.")]
	public class FloorAttack : FsmStateAction
	{
		[CheckForComponent(typeof(Character))]
		[RequiredField]
		[Tooltip("Character ")]
		public FsmOwnerDefault gameObject;
		
		[Tooltip("Event to loop.")]
		public FsmEvent sendEvent;

		[Tooltip("Event to Idle.")]
		public FsmEvent sendIdleEvent;

        private BossAction bossAction;
        private EnvManager envManager;
        private UnitManager unitManager;
        private Unit unit;

        public FsmBool LoopToUpperFloor;
        public FsmBool center;
        /// <summary>
        /// Public fields that carry the loop's progress between enter and exit of this action.
        /// </summary>
        public int loopCount;
        public bool startLoop;
        /// <summary>
        /// Local position applied to the owner's parent to park it before a loop starts.
        /// </summary>
        private Vector3 resetPos = new Vector3(-3000, 50, -200);

        public override void Reset()
		{
            resetPos = new Vector3(-3000, 50, -200);
			gameObject = null;
		}
        public override void Awake()
        {
            Fsm.HandleFixedUpdate = true;

            GameObject go = base.Fsm.GetOwnerDefaultTarget(gameObject);
            // The owner's parent is moved here, so the owner must have a parent transform.
            go.transform.parent.localPosition = resetPos;
        }
		public override void OnEnter()
		{
            GameObject gameCore = GameObject.Find("GameCore");
            if (gameCore != null)
            {
                envManager = gameCore.GetComponent<EnvManager>();
                unitManager = gameCore.GetComponent<UnitManager>();
            }

			GameObject owner = base.Fsm.GetOwnerDefaultTarget(gameObject);
            bossAction = owner.GetComponent<BossAction>();
            if (unit == null)
                unit = owner.GetComponent<Unit>();

            if (!startLoop)
            {
                owner.transform.parent.localPosition = resetPos;

                if (bossAction.ChaseHeroFloor && unitManager.SummonedHero != null)
                {
                    Vector3 heroPos = unitManager.SummonedHero.transform.parent.localPosition;
                    if (center.Value)
                    {
                        owner.transform.parent.localPosition = new Vector3(0, heroPos.y, resetPos.z);
                    }
                    if (LoopToUpperFloor.Value)
                    {
                        // Example: with 4 floors and the hero on floor 1, loopCount is 4 - 1 - 1 =
                        // 2 passes left.
                        loopCount = envManager.NumberOfFloor - 1 - envManager.GetFloorNumberFromPositionY(heroPos.y);
                    }
                }
                startLoop = true;
            }
            else
            {
                // With the count spent on re-entry, the loop ends here as well as in OnExit.
                if (loopCount <= 0)
                {
                    startLoop = false;
                    bossAction.ResetCooldown();
					
                    base.Fsm.Event(sendIdleEvent);
                }

                if (center.Value)
                {
                    // The target floor index rises as loopCount falls. With 4 floors, loopCount 2
                    // gives floor 1 and loopCount 0 gives floor 3.
                    Vector3 position = envManager.GetPositionOnTargetFloor(owner.transform.parent.localPosition, envManager.NumberOfFloor - 1 - loopCount);
                    owner.transform.parent.localPosition = new Vector3(0, position.y, resetPos.z);
                }
            }
		}

        public override void OnExit()
        {
            // Each exit uses up one pass; only an exit with no passes left ends the loop.
            if (loopCount > 0)
                --loopCount;
            else if (startLoop)
            {
                startLoop = false;
                bossAction.ResetCooldown();

                base.Fsm.Event(sendIdleEvent);
            }
        }
	}
}
