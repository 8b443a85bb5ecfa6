/*
 * Wraps the boss's Animator in named trigger calls. The mouth and eye calls keep local open or
 * closed flags, so a trigger fires only on a real change; a second OpenMouth while the mouth is
 * open sets no trigger. TurnToPlayer also fires the serialized bossEndEvent. With no Animator on
 * the object, every call skips the Animator.
 */
using Chronos;
using UnityEngine;
using Elralia.Environment;

namespace Elralia.Boss
{
    public class BossAnimationControl : MonoBehaviour
    {
        // The animator of the bos
        private Animator _animator;

        /// <summary>
        /// These inspector-editable strings have to match trigger parameter names in the Animator
        /// controller, or SetTrigger has no effect.
        /// </summary>
        public string turnAwayFromPlayer = "turnAwayFromPlayer";

        public string mouthOpen = "mouthOpen";
        public string mouthClose = "mouthClose";
        public string eyesOpen = "eyesOpen";
        public string eyesClose = "eyesClose";

        public string bossStunned = "bossStunned";
        public string bossStunnedDone = "bossStunnedDone";

        /// <summary>
        /// Unlike the names above, these two trigger names are fixed in code.
        /// </summary>
        string turnToPlayer = "PlayEndingAnimation";
        string playBreakthrough = "PlayBreakThrough";

        /// <summary>
        /// The flags assume the Animator starts with the mouth closed and the eyes open. They are
        /// never read back from the Animator.
        /// </summary>
        private bool mouthIsClosed = true;
        private bool eyesAreOpen = true;


        [SerializeField]
        private UnityEngine.Events.UnityEvent bossEndEvent;

        private bool bossIsStunned;



        void Awake()
        {
            // Taken from the same GameObject. SetBoolParam and SetTriggerParam check it before
            // each use.
            _animator = GetComponent<Animator>();
        }

        public void TurnAwayFromPlayer()
        {
            SetTriggerParam(turnAwayFromPlayer);
        }

        public void TurnToPlayer()
        {
            SetTriggerParam(turnToPlayer);
            // The end event fires in the same call, right after the trigger is set and not when
            // the animation finishes.
            bossEndEvent.Invoke();
        }

        public void BreakThrough()
        {
            SetTriggerParam(playBreakthrough);
        }

        public void OpenMouth()
        {
            if (mouthIsClosed)
            {
                SetTriggerParam(mouthOpen);
                mouthIsClosed = false;
            }
        }

        public void CloseMouth()
        {
            if (!mouthIsClosed)
            {
                SetTriggerParam(mouthClose);
                mouthIsClosed = true;
            }
        }

        public void OpenEyes()
        {
            if (!eyesAreOpen)
            {
                SetTriggerParam(eyesOpen);
                eyesAreOpen = true;
            }
        }

        public void CloseEyes()
        {
            if (eyesAreOpen)
            {
                SetTriggerParam(eyesClose);
                eyesAreOpen = false;
            }
        }

        public void BossStunned()
        {
            SetTriggerParam(bossStunned);
        }

        public void BossStunnedDone()
        {
            SetTriggerParam(bossStunnedDone);
        }

        #region Animation Methods
        // The below methods will be trained onto the corresponding animation
        // the animation (along with all of the other parameters) needs to be assigned
        // within the Mecanim in order to have any effect.



        void SetBoolParam(string paramName, bool boolValue)
        {
            if (_animator)
            {
                _animator.SetBool(paramName, boolValue);
            }
        }

        void SetTriggerParam(string paramName)
        {
            if (_animator)
            {
                _animator.SetTrigger(paramName);
            }
        }
        #endregion

    }
}
