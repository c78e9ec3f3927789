/*
 * Drains a share of the player's MP on a timer and counts hits in the FSM's "HitCount" int,
 * sending an event to swap floors once the count runs out. OnEnter reads per-level "DrainMP",
 * "Interval" and "DrainHit" values from the unit's level definition. In effect mode it only spawns
 * three trail effects, from the home portal toward the owner. Otherwise OnFixedUpdate counts the
 * interval down and then scales PlayerMP and sends sendAttackEvent.
 */
using UnityEngine;
using System.Globalization;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.StateMachine)]
	[Tooltip(" on a Game Object.")]
	public class DrainMP : FsmStateAction
	{
        #region Const Variable
        /// <summary>
        /// Keys into the level definition's AttributeMap; their values are stored as strings and
        /// parsed here.
        /// </summary>
        private const string KEY_DRAIN_MP = "DrainMP";
        private const string KEY_DURATION = "Interval";
        private const string KEY_DRAIN_HIT = "DrainHit";
        #endregion

		[CheckForComponent(typeof(Character))]
		[Tooltip("Character ")]
		[RequiredField]
		public FsmOwnerDefault gameObject;
		
		[Tooltip("Event to Attak.")]
		public FsmEvent sendAttackEvent;

        [Tooltip("Event to swap floor.")]
        public FsmEvent sendSwapFloorEvent;

        private MPGenerator mpGenerator;

        private EnvManager envManager;
        private UnitManager unitManager;
        private Unit unit;

        private int hitCount;
        private float mpGenRate = 5f;
        public FsmBool isEffect;
        public GameObject effectPrefab;
        /// <summary>
        /// Fraction removed from PlayerMP per drain; 0.05 keeps 95%.
        /// </summary>
        private float drainMPPercentage = .05f;
        private float resetDuration = 3f;
        private float duration = 3f;

		public override void Reset()
		{
			gameObject = null;
		}
        public override void Awake()
        {
            Fsm.HandleFixedUpdate = true;
            // Resolved in Awake, so the owner must already have a Unit; OnEnter reads its summon
            // key and level.
            GameObject go = base.Fsm.GetOwnerDefaultTarget(gameObject);
            unit = go.GetComponent<Unit>();
        }
        public override void OnEnter()
        {
            ObjectLevelDefinition level = Manager.ArmyUnitConfig.GetSpecificLevel(unit.SummonKey, unit.SummonLevel);

            if (!isEffect.Value)
            {
                // Example with DrainHit "3": HitCount -1 becomes 2, then 1, then 0, and at 0 it
                // resets to -1 and swaps floors. That gives three drain entries per cycle.
                hitCount = base.Fsm.GetFsmInt("HitCount").Value;
                if (hitCount > 0)
                    base.Fsm.GetFsmInt("HitCount").Value = hitCount - 1;
                else if (hitCount == 0)
                {
                    base.Fsm.GetFsmInt("HitCount").Value = -1;
                    base.Fsm.Event(sendSwapFloorEvent);
                    return;
                }
                else if (hitCount < 0)
                    if (level.AttributeMap.Contains(KEY_DRAIN_HIT))
                        base.Fsm.GetFsmInt("HitCount").Value = int.Parse((string)level.AttributeMap[KEY_DRAIN_HIT]) - 1;
                    else
                        base.Fsm.GetFsmInt("HitCount").Value = 0;
            }
            // The parse uses the invariant culture, so "0.1" reads the same whatever the device
            // locale.
            if (level.AttributeMap.Contains(KEY_DURATION))
                resetDuration = float.Parse((string)level.AttributeMap[KEY_DURATION], CultureInfo.InvariantCulture);
            if (level.AttributeMap.Contains(KEY_DRAIN_MP))
                drainMPPercentage = float.Parse((string)level.AttributeMap[KEY_DRAIN_MP], CultureInfo.InvariantCulture);

            // The GameCore components are looked up only until an MPGenerator is found.
            if(mpGenerator == null)
            {
                GameObject gameCore = GameObject.Find("GameCore");
                if (gameCore != null)
                {
                    envManager = gameCore.GetComponent<EnvManager>();
                    unitManager = gameCore.GetComponent<UnitManager>();
                    mpGenerator = gameCore.GetComponent<MPGenerator>();
                }
            }

            if (!isEffect.Value)
                duration = resetDuration;
            else
            {
                // Three effects with delays of 0.15, 0.30 and 0.45 seconds, each raised 50 units
                // above the portal and the owner's parent.
                for (int i = 0; i < 3; i++)
                {
                    GameObject effect = (GameObject)Object.Instantiate(effectPrefab);
                    TailTargetEffect tailEffect = effect.GetComponent<TailTargetEffect>();
                    Vector3 homePortalPosition = unitManager.HomePortal.transform.parent.position;
                    tailEffect.transform.position = new Vector3(homePortalPosition.x, homePortalPosition.y+50, 0);
                    Vector3 goPosition = base.Fsm.GetOwnerDefaultTarget(gameObject).transform.parent.transform.position;
                    tailEffect.TargetPosition = new Vector3(goPosition.x, goPosition.y+50, 0);
                    tailEffect.Delay = (i+1) * 0.15f;
                }
            }
        }

		public override void OnFixedUpdate()
		{
            if (!isEffect.Value)
            {
                duration -= Time.deltaTime;
                // Example: with PlayerMP at 200 and a 0.05 rate, one pass leaves 190. The check
                // runs on every step after the timer passes zero.
                if (duration < 0)
                {
                    MPGenerator.PlayerMP *= (1 - drainMPPercentage);
                    base.Fsm.Event(sendAttackEvent);
                }
            }
		}

        public override void OnExit()
        {

        }
	}


}
