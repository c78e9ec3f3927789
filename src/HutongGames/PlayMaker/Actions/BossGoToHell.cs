/*
 * On state entry, moves the target unit's parent transform to where it should die, then calls
 * GoToHell on its Unit with deadDuration. With dieInHeroFloor set, the parent goes to x 0 at the
 * summoned hero parent's local height, which is read through the UnitManager on the object named
 * GameCore. Otherwise, unless useLastStand is set, it goes to x 0 and y 0. With useLastStand set,
 * it stays where it is. Local z is never changed.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.StateMachine)]
    [Tooltip("Just go to hell.")]
    public class BossGoToHell : FsmStateAction
    {
        [CheckForComponent(typeof(Unit))]
        [RequiredField]
        [Tooltip("Character going to hell.")]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [CheckForComponent(typeof(FsmBool))]
        [Tooltip("die in hero floor?")]
        public FsmBool dieInHeroFloor;

        [RequiredField]
        [CheckForComponent(typeof(FsmBool))]
        [Tooltip("use last stant Position?")]
        public FsmBool useLastStand;

        [Tooltip("DestoryAnimation?")]
        public FsmFloat deadDuration;


        /// <summary>
        /// These are filled only in the hero-floor branch, from the GameCore object.
        /// </summary>
        private EnvManager envManager;
        private UnitManager unitManager;


        public override void Reset()
        {
            gameObject = null;
        }

        public override void OnEnter()
        {
            GameObject go = base.Fsm.GetOwnerDefaultTarget(gameObject);
            Unit goUnit = go.GetComponent<Unit>();

            if (dieInHeroFloor.Value)
            {
                GameObject gameCore = GameObject.Find("GameCore");
                if (gameCore != null)
                {
                    envManager = gameCore.GetComponent<EnvManager>();
                    unitManager = gameCore.GetComponent<UnitManager>();
                }
                // Only the hero's parent's local y is used; its x and z are ignored.
                Vector3 heroPosition = unitManager.SummonedHero.transform.parent.localPosition;
                // Example: hero parent at (3, 2.5, 1) and unit parent at (4, 0, 7) gives unit
                // parent (0, 2.5, 7).
                go.transform.parent.localPosition = new Vector3(0, heroPosition.y, go.transform.parent.localPosition.z);
            }
            else if (!useLastStand.Value)
                goUnit.transform.parent.localPosition = new Vector3(0, 0, goUnit.transform.parent.localPosition.z);

            // Runs after any repositioning, so the unit dies at its new spot.
            goUnit.GoToHell(deadDuration.Value);
        }
    }
}
