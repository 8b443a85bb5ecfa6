/*
 * Tracks a round's score and kill-based point multiplier, holds the scene's object pools, relays
 * the game manager's pause state to MasterAudio, and ends the round. Each AddPointsToScore call
 * scales the points by the multiplier and counts one kill. Every killsForMultiplier kills the
 * multiplier rises and the player's multiplier text updates. GameOver writes the result into the
 * shared score, then ReturnToHub waits two seconds on the Chronos timeline and quits. Start must
 * run before GameOver or ShowScore, since it fetches that timeline.
 */
using Common;
using Common.Scripts.Game;
using Common.Time;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Chronos;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using LannoLor.Application.Pools;
using LannoLor.Application.Game;

namespace Cyborg
{
    /**
     * CyborgGameplayManager.cs
     * 
     * ALL THE GAMEPLAY FUNCTIONALITY HERE!!!!
     * 
     *This is my singleton design pattern.  I wanted to have easy access to anything that the plate has, like the count,
       * so this is a convinient way to do it.  Also, this can join the game manager thingy and this serves as the hook up place
       * that the designer can setup in the environment
     */
    public class CyborgGameplayManager : Singleton<CyborgGameplayManager>
    {

        public bool isPaused = false;
        /// <summary>
        /// Win is the inverse of dead, and EfficiencyValue is the player's remaining HP rounded to
        /// an int, so 42.6 HP is stored as 43.
        /// </summary>
        public void GameOver(bool dead)
        {
            cyborgGameManagerRef.GetScore<SelravexScore>().Win = !dead;
            cyborgGameManagerRef.GetScore<SelravexScore>().EfficiencyValue = Mathf.RoundToInt(cyborgPlayer.GetComponent<CyborgPlayer>().CurrentHp);            
            StartCoroutine(ReturnToHub());
        }

        private IEnumerator ReturnToHub()
        {
            // The wait is measured on the Chronos timeline, so it follows that timeline's time
            // scale rather than real time.
            yield return this.timeline.WaitForSeconds(2.0f);
            // Only direct children are deactivated, which hides the gameplay objects before the
            // game manager quits.
            foreach (Transform child in gameObject.transform)
                child.gameObject.SetActive(false);
            cyborgGameManagerRef.GameQuit();
        }
        public int pointMultiplier = 1;

        
        public GameObject timelineWatch;

        public GameObject startButton;
        public GameObject gameOverMessage;
        public Text scoreMessage;
        public GameObject weaponHolder;
        public int killsForMultiplier;

        [SerializeField]
        private int currentScore;

        private int enemyKills;
        public bool gameStarted;

        Timeline timeline;


        [SerializeField]
        CyborgGameManager cyborgGameManagerRef;
        public GameManager timeManager;
        public GameObject cyborgPlayer;

        /**
    * If the player destroys an  enemy before an enemy destroys the player, then...
    */
        public void AddPointsToScore(int points)
        {
            // The multiplier is applied before the kill is counted, so a kill that raises the
            // multiplier still scores at the old rate; for example, 50 points at x2 adds 100.
            this.currentScore += points * pointMultiplier;           
            CheckForMultiplierIncrease();
        }

        public void SetPointMultiplierToDefault()
        {
            pointMultiplier = 1;
            CyborgPlayer.Instance.MultiplierText.text = string.Empty;
        }


        public void ShowScore()
        {
            if (scoreMessage != null)
            {
               
                scoreMessage.gameObject.SetActive(true);
                StartCoroutine(AddUpScore());
            }
        }
        public LannoLor.Application.Pools.Pool enemyProjectilePool;
        public LannoLor.Application.Pools.Pool swarmControllerPool;
        public LannoLor.Application.Pools.Pool dronePool;
        public LannoLor.Application.Pools.Pool playerProjectilePool;
        public LannoLor.Application.Pools.Pool deathObjectPool;
        public LannoLor.Application.Pools.Pool outroDronePool;
        public LannoLor.Application.Pools.Pool hitImpactPoolPlayerProjectile;
        public LannoLor.Application.Pools.Pool hitImpactPoolEnemyProjectile;
        public LannoLor.Application.Pools.Pool droneMuzzleFlashPool;
        // Use this for initialization
        void Start()
        {
           
            if (startButton == null)
            {
                Debug.LogError("CyborgGameManager.cs: Start(): startButton is null");
            }
            if (gameOverMessage == null)
            {
                Debug.LogError("CyborgGameManager.cs: Start(): gameOverMessage is null");
            }

            gameStarted = false;
            timeline = timelineWatch.GetComponent<Timeline>();
        }

        void Update()
        {
            // PauseEverything is called on every paused frame, while isPaused makes
            // UnpauseEverything run only once, on the first frame after the pause ends.
            if (cyborgGameManagerRef.IsPaused)
            {

                MasterAudio.PauseEverything();
                isPaused = true;
            }
            else
            {
                if (isPaused)
                {
                    MasterAudio.UnpauseEverything();
                    isPaused = false;
                }
            }
        }

        protected override void OnDestroy()
        {
            //Stops all coroutines in the scene if there are any running
            StopAllCoroutines();
            // The base OnDestroy runs only after this object's coroutines are stopped.
            base.OnDestroy();
        }

        void IncreasePointMultiplier()
        {
            pointMultiplier++;
            CyborgPlayer.Instance.MultiplierText.text = string.Format("x{0}", pointMultiplier);
        }

        void CheckForMultiplierIncrease()
        {
            enemyKills++;
            // killsForMultiplier must be positive, because a zero divisor throws on the first
            // kill. With 5, kills 5, 10 and 15 each raise the multiplier. enemyKills is never
            // reset, so the count carries on after SetPointMultiplierToDefault.
            if (enemyKills % killsForMultiplier == 0)
            {
                IncreasePointMultiplier();
            }
        }

        IEnumerator AddUpScore()
        {
            int displayScore = 0;
            // The shown score climbs by 100 every 0.01 timeline seconds and is clamped at the end,
            // so a score of 250 shows 100, 200, then 250. A score of zero or less skips the loop
            // and leaves the text unchanged.
            while (displayScore < currentScore)
            {
                displayScore += 100; 
                if (displayScore > currentScore)
                {
                    displayScore = currentScore;
                }
                scoreMessage.text = $"Score: {displayScore} ";
                yield return timeline.WaitForSeconds(0.01f);
            }

        }
    }
}
