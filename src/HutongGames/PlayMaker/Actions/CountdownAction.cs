/*
 * Waits a random time between minTime and maxTime after its state is entered, then sends
 * sendEvent. The time is drawn once on entry and counted down each frame in OnUpdate. If minTime
 * exceeds maxTime, the action finishes at once and no countdown runs.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.StateMachine)]
    [Tooltip("Just go to hell.")]
    public class CountdownAction : FsmStateAction
    {
        [HasFloatSlider(0, 10)]
        public FsmFloat minTime;

        [HasFloatSlider(0, 10)]
        public FsmFloat maxTime;

        [RequiredField]
        public FsmEvent sendEvent;

        private float remainingTime;

        public override void Reset()
        {
            minTime = 0f;
            maxTime = 0f;
            sendEvent = null;
            remainingTime = 0;
        }

        public override void OnEnter()
        {
            // Finish marks the action done, so PlayMaker stops calling OnUpdate and no event is
            // sent.
            if (minTime.Value > maxTime.Value)
            {
                Finish();
            }
            else
                remainingTime = Random.Range(minTime.Value, maxTime.Value);
        }

        public override void OnUpdate()
        {
            // Example: min 1 and max 3 might draw 2.2 seconds, which takes about 132 frames at 60
            // frames per second.
            remainingTime -= Time.deltaTime;
            if (remainingTime <= 0)
            {
                if (sendEvent != null)
                    base.Fsm.Event(sendEvent);
            }
        }
    }
}
