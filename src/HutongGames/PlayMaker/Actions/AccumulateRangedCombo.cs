/*
 * PlayMaker state action that, once per state entry, looks up the RangedAttack component on the
 * target object and calls its AccumulateCombo.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.StateMachine)]
    [Tooltip("Accumulate combo of melee attack.")]
    public class AccumulateRangedCombo : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Character to cool down.")]
        public FsmOwnerDefault gameObject;

        public override void Reset()
        {
            gameObject = null;
        }

        public override void OnEnter()
        {
            GameObject go = base.Fsm.GetOwnerDefaultTarget(gameObject);

            RangedAttack rangedAttack = go.GetComponent<RangedAttack>();
            // A target without RangedAttack is skipped silently, so the state still runs without
            // error.
            if (rangedAttack != null)
            {
                rangedAttack.AccumulateCombo();
            }
        }
    }
}
