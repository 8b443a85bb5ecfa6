/*
 * Slides the object along its local z axis to animate a trident strike, dash, draw and extend. The
 * entry methods pick a coroutine from the tapToDash and extendOrDraw flags. Each coroutine moves
 * the shared tridentPosition in fixed steps paced by the Chronos timeline, clamps it at its limit
 * and clears its own loop flag. Strike and dash then hand off to UnstrikeTridentCR, which returns
 * the value to .1, and Update copies the value into the transform every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



namespace Elralia.Player
{
    public class TridentStrike : MonoBehaviour
    {

        /// <summary>
        /// Local z that Update applies: rest .1, drawn -.1, extended 1.2, dash peak 1.5, strike
        /// peak 2.5.
        /// </summary>
        private float tridentPosition = .1f;
        private bool strikeTridentBool, UnstrikeTridentBool;
        public float tridentX,tridentY,tridentZ;
        private Vector3 tridentStartPosition;
        private bool drawTridentBool;
        private bool  dashBool;
        public bool extendOrDraw;
        private bool extendTridentBool;
        public bool tapToDash;
        [SerializeField] private Chronos.Timeline timeline;

        private void Start()
        {
            // Seeds the position from the inspector fields, tridentZ included; after the first
            // Update, z comes from tridentPosition instead.
            tridentStartPosition = new Vector3(tridentX, tridentY, tridentZ);
        }

        void OnCollisionEnter(Collision col)
        {
            if (col.collider.tag == "breakable")
            {
                print("Enemy Hit");
            }
        }

        void dash()
        {
            // Without extendOrDraw a dash runs DashCR; with it, the trident only snaps back to the
            // rest value.
            if (!extendOrDraw)
            {
                dashBool = true;
                StartCoroutine(DashCR());
            }
            if (extendOrDraw)
            {
                tridentPosition = .1f;
            }
        }
        void holdFunction()
        {
            // Without extendOrDraw the trident is pulled back to -.1; with it, it is pushed out to
            // 1.2.
            if(!extendOrDraw)
            {
                drawTridentBool = true;
                StartCoroutine(DrawTridentCR());
            }
            if (extendOrDraw)
            {
                extendTridentBool = true;
                StartCoroutine(ExtendTridentCR());
            }
        }
        void Update()
        {
            // Applies the value built on the previous frame before rebuilding it, so a change to
            // tridentPosition reaches the transform one frame later.
            transform.localPosition = tridentStartPosition;
            tridentStartPosition = new Vector3(tridentX, tridentY, tridentPosition);
        }
        void strike()
        {
            if (!tapToDash)
            {
                strikeTridentBool = true;
                StartCoroutine(StrikeTridentCR());
            }
            if (tapToDash)
            {
                dashBool = true;
                StartCoroutine(DashCR());
            }
        }
        IEnumerator DashCR()
        {
            // From rest .1, steps of .3 give .4, .7, 1.0, 1.3 and 1.6; the check at 1.6 clamps to
            // 1.5, waits half a second, then starts the retract.
            while (dashBool)
            {
                tridentPosition += .3f;

                yield return timeline.WaitForSeconds(.001f);



                if (tridentPosition >= 1.5f)
                {
                    dashBool = false;
                    tridentPosition = 1.5f;
                    yield return timeline.WaitForSeconds(.5f);
                    StopCoroutine(DashCR());
                    UnstrikeTridentBool = true;
                    StartCoroutine(UnstrikeTridentCR());
                    StopCoroutine(StrikeTridentCR());
                }
            }
        }
        IEnumerator DrawTridentCR()
        {
            while (drawTridentBool)
            {
                // At .01 per step, moving from .1 to -.1 takes about twenty steps.
                tridentPosition -= .01f;
                yield return timeline.WaitForSeconds(.01f);
                if (tridentPosition <= -.1f)
                {
                    print("Trident Drawn");
                    drawTridentBool = false;
                    tridentPosition = -.1f;
                    StopCoroutine(DrawTridentCR());
                }
            }
        }
        IEnumerator ExtendTridentCR()
        {
            while (extendTridentBool)
            {
                tridentPosition += .01f;
                yield return timeline.WaitForSeconds(.01f);
                if (tridentPosition >= 1.2f)
                {
                    extendTridentBool = false;
                    tridentPosition = 1.2f;
                    StopCoroutine(ExtendTridentCR());
                }
            }
        }
        IEnumerator StrikeTridentCR()
        {

            // From rest .1, steps of .4 reach the 2.5 peak after about six steps, where the value
            // is clamped and UnstrikeTridentCR takes over.
            while (strikeTridentBool)
            {
                print("Trident Strinke");
                tridentPosition += .4f;

                yield return timeline.WaitForSeconds(.001f);
                if (tridentPosition >= 2.5f)
                {
                    strikeTridentBool = false;
                    tridentPosition = 2.5f;
                    UnstrikeTridentBool = true;
                    StartCoroutine(UnstrikeTridentCR());
                    StopCoroutine(StrikeTridentCR());
                }
            }
        }
        IEnumerator UnstrikeTridentCR()
        {
            while (UnstrikeTridentBool)
            {
                // From the dash peak 1.5 this gives 1.1, .7, .3 and then -.1, which is clamped
                // back to the .1 rest value.
                tridentPosition -= .4f;

                yield return timeline.WaitForSeconds(.001f);
                if (tridentPosition <= .1f)
                {
                    UnstrikeTridentBool = false;
                    tridentPosition = .1f;
                    StopCoroutine(UnstrikeTridentCR());
                }
            }
        }
    }
}
