/*
 * Time-based scoring. Five seconds after ResetScore, points accrue on every physics step at
 * scoreIncrement per second times a multiplier. The multiplier climbs from x1 to x2, x4 and x8 for
 * as long as no collision occurs. PlayerCollided counts the hit and restarts the multiplier at x1.
 * Score state is static, so every instance shares it.
 */
using Common;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Flash
{
    public class ScoreManager : Singleton<ScoreManager>
    {
        private static int collisionCount = 0;
        private static float currentPlayerScore = 0;
        public static int scoreMultiplier = 1;
        public static int finalPlayerScore = 0;

        private static float sinceLastCollision = 0;
        private static bool startScoring = false;

        private IEnumerator _countdown;
        private IEnumerator _multiplier;

        public Text finalScoreUI;
        public Text multiplierUI;

        /// <summary>
        /// Points removed per collision when the final score is calculated.
        /// </summary>
        public int collisionPenaltyMultiplier = 25;
        public int scoreIncrement = 250;
        /// <summary>
        /// These are times from the multiplier's start, not gaps: with 15, 25 and 35, x2 arrives at
        /// 15s, x4 at 25s and x8 at 35s.
        /// </summary>
        public float firstMultiplierWait = 15f;
        public float secondMultiplierWait = 25f;
        public float thirdMultiplierWait = 35f;

        private void Start()
        {
            ResetScore();
        }

        public void ResetScore()
        {
            currentPlayerScore = 0;
            collisionCount = 0;
            sinceLastCollision = 0;
            scoreMultiplier = 1;
            finalPlayerScore = 0;
            startScoring = false;

            if (_countdown != null)
            {
                StopCoroutine(_countdown);
            }
            _countdown = Countdown();
            StartCoroutine(_countdown);
        }

        private void CalculateFinalScore()
        {
            // Example: 4 collisions at 25 each remove 100 points before the score is rounded to an
            // int.
            currentPlayerScore -= (collisionCount * collisionPenaltyMultiplier);
            ScoreManager.finalPlayerScore = System.Convert.ToInt32(currentPlayerScore);
            if (finalScoreUI != null)
            {
                finalScoreUI.text = "Final Score: " + ScoreManager.finalPlayerScore.ToString();
            }
        }

        public void PlayerCollided()
        {
            collisionCount += 1;
            sinceLastCollision = 0;

            if (_multiplier != null)
            {
                StopCoroutine(_multiplier);
            }
            _multiplier = Multiplier();
            StartCoroutine(_multiplier);
        }

        private void FixedUpdate()
        {
            if (startScoring)
            {
                sinceLastCollision += Time.fixedDeltaTime;
                // Example: at x2 with an increment of 250 and a 0.02 step, each step adds 10
                // points, or 500 per second.
                currentPlayerScore += (Time.fixedDeltaTime * (scoreMultiplier * scoreIncrement));
            }
        }
        IEnumerator Countdown()
        {
            // Uses Unity's scaled time, so scoring does not begin until five game seconds after
            // the reset.
            yield return new WaitForSeconds(5);

            startScoring = true;

            if (_multiplier != null)
            {
                StopCoroutine(_multiplier);
            }
            _multiplier = Multiplier();
            StartCoroutine(_multiplier);

            StopCoroutine(_countdown);
        }

        IEnumerator Multiplier()
        {
            scoreMultiplier = 1;
            if (multiplierUI != null)
            {
                multiplierUI.text = string.Empty;
            }

            yield return new WaitForSeconds(firstMultiplierWait);

            scoreMultiplier = 2;
            if (multiplierUI != null)
            {
                multiplierUI.text = "x" + scoreMultiplier.ToString();
            }

            // Waits only the difference, so each step fires at its cumulative time.
            yield return new WaitForSeconds(secondMultiplierWait - firstMultiplierWait);

            scoreMultiplier = 4;
            if (multiplierUI != null)
            {
                multiplierUI.text = "x" + scoreMultiplier.ToString();
            }

            yield return new WaitForSeconds(thirdMultiplierWait - secondMultiplierWait);

            scoreMultiplier = 8;
            if (multiplierUI != null)
            {
                multiplierUI.text = "x" + scoreMultiplier.ToString();
            }

        }
    }
}
