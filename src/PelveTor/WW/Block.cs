/*
 * Handles the player's block. Hold and release inputs play raise or lower animations for the
 * current form. After a short timeline delay, a coroutine sets isBlocking and turns that form's
 * blocker objects on or off. Shield dashes set the state at once through the goddess bracer
 * blocker, and a global stop-animations event hides that blocker. The handlers are hooked up in
 * OnEnable, but they use the timeline and singleton references that Start fills in.
 */
using UnityEngine;
using Common;
using Chronos;
using System.Collections;

namespace PelveTor.WW
{
    public class Block : Singleton<Block>
    {
        private Timeline timeline;

        private WWManager wwManagerRef;
        private DemiGoddess demiGoddessRef;
        private Dash dashRef;

        private GameObject weapons;
        private Animator anim;
        [SerializeField] private Animator swordAnim;
        [SerializeField] private Animator shieldAnim;

        private GameObject shield;
        [SerializeField] private GameObject shieldBlocker;
        private GameObject bracerBlocker;
        [SerializeField] private GameObject bracerSwordBlocker;

        /// <summary>
        /// Other code reads this through IsBlocking. It is set only by the shield-dash handlers
        /// and, after its delay, by setShieldBlocker.
        /// </summary>
        private bool isBlocking;


        public bool IsBlocking
        {
            get { return isBlocking; }
        }

        private void OnEnable()
        {
            PlayerInputs.HoldAction += doBlock;
            PlayerInputs.HoldReleaseAction += stopBlock;
            DemiGoddess.stopAllAnims += stopAnims;
            Dash.shieldDash += shieldDashing;
            Dash.dashEnded += shieldDashEnded;
        }

        private void OnDisable()
        {
            PlayerInputs.HoldAction -= doBlock;
            PlayerInputs.HoldReleaseAction -= stopBlock;
            DemiGoddess.stopAllAnims -= stopAnims;
            Dash.shieldDash -= shieldDashing;
            Dash.dashEnded -= shieldDashEnded;
        }

        private void Start()
        {
            timeline = GetComponentInParent<Chronos.Timeline>();
            // FindGameObjectWithTag only finds active objects, so the tagged bracer blocker must
            // be active when Start runs. It is then hidden until it is needed.
            bracerBlocker = GameObject.FindGameObjectWithTag("BracerBlocker");
            bracerBlocker.SetActive(false);

                //Get a reference to the Demi Goddess GameObject
            demiGoddessRef = Singleton<DemiGoddess>.Instance;

            //Get the WWManger reference
            wwManagerRef = Singleton<WWManager>.Instance;

            //Get a reference to the Dash GameObject
            dashRef = Singleton<Dash>.Instance;
        }

        //Shield Dashing event
        private void shieldDashing()
        {
            // A shield dash during a transformation leaves the block off, but shieldDashEnded
            // still clears it.
            if (!demiGoddessRef.IsTransforming)
            {
                isBlocking = true;
                bracerBlocker.SetActive(true);
            }

        }

        //Shield Dashing event ended
        private void shieldDashEnded()
        {
            isBlocking = false;
            bracerBlocker.SetActive(false);
        }

        private void doBlock()
        {
            // Block input is ignored during a dash or a transformation, and forms other than human
            // and goddess do nothing.
            if (!dashRef.IsDashing && !demiGoddessRef.IsTransforming)
            {
                switch (wwManagerRef.CurrentForm)
                {
                    case PlayerForm.human:

                        shieldAnim.Play("Block");
                        swordAnim.Play("BracerSwordBlock");
                        // The blocker turns on 0.25 timeline seconds after the animation starts,
                        // while lowering turns it off after 0.1.
                        StartCoroutine(setShieldBlocker(true, 0.25f));
                        break;
                    case PlayerForm.goddess:

                        shieldAnim.CrossFade("BracerBlock", 0.1f);
                        swordAnim.CrossFade("BracerBlock", 0.1f);
                        StartCoroutine(setShieldBlocker(true, 0.25f));
                        break;
                }
            }
        }

        //Lower the shield
        private void stopBlock()
        {
            if (!dashRef.IsDashing && !demiGoddessRef.IsTransforming)
            {
                // A raise still waiting is stopped, so it can't put the guard back up after this.
                StopAllCoroutines();
                switch (wwManagerRef.CurrentForm)
                {
                    case PlayerForm.human:

                        shieldAnim.Play("Lower");
                        swordAnim.Play("BracerSwordLower");
                        StartCoroutine(setShieldBlocker(false, 0.1f));
                        break;
                    case PlayerForm.goddess:

                        shieldAnim.Play("BracerLower");
                        swordAnim.Play("BracerLower");
                        StartCoroutine(setShieldBlocker(false, 0.1f));
                        break;
                }
            }
        }

        //Set the shield
        private IEnumerator setShieldBlocker(bool b, float time)
        {
            yield return timeline.WaitForSeconds(time);
            isBlocking = b;
            // The form is read after the wait, so if it changes in the meantime, the new form's
            // blockers are the ones switched.
            switch (wwManagerRef.CurrentForm)
            {
                case PlayerForm.human:
                    shieldBlocker.SetActive(b);
                    bracerSwordBlocker.SetActive(b);
                    break;
                case PlayerForm.goddess:
                    bracerBlocker.SetActive(b);
                    break;
            }
             StopCoroutine(setShieldBlocker(false, 0f));
        }

        private void stopAnims()
        {
            // Only the bracer blocker is hidden, and isBlocking and the human-form blockers keep
            // their state.
            bracerBlocker.SetActive(false);
        }
    }
}
