/*
 * Singleton that tracks the player's form, the live enemy list and a countdown that ends spawning.
 * beginTimer starts the countdown and the ambience sound. Each frame, Update adds the Timeline's
 * delta time until the timer passes finalSpawnTimer, then stops the timer and sets SpawnManager's
 * stopSpawning. A player death stops the timer early. addEnemy and removeEnemy broadcast the whole
 * list through enemiesUpdated, and transition raises beginTransition at most once.
 */
using System.Collections.Generic;
using UnityEngine;
using Chronos;
using DarkTonic.MasterAudio;
using Common.Scripts.Audio;

namespace PelveTor.WW {
    public class WWManager : Common.Singleton<WWManager> {

        Timeline timeline;
        MasterAudioEvent masterAudioEvent;

        PlayerForm currentForm;

        [HideInInspector]
        public float transitionAmount;

        float transitionTimer;
        bool startTimer = false;
        [HideInInspector]
        public bool hasTransitioned = false;

        List<GameObject> enemies = new List<GameObject>();
        public bool wepsFollowCamRotation;

        [Tooltip("Time to wait before spawning the final spawn for Boosh.")]
        public int finalSpawnTimer = 90;

        public delegate void WWManagerEvent(List<GameObject> list);
        public static event WWManagerEvent enemiesUpdated;

        public delegate void WWTransformEvent();
        public static event WWTransformEvent beginTransition;

        public PlayerForm CurrentForm { get { return currentForm; } set { currentForm = value; } }

        public List<GameObject> Enemies { get { return enemies; } }

        void OnEnable()
        {
            //On enable, set the player as human form
            CurrentForm = PlayerForm.human;

            PlayerHealth.playerDied += stopTimer;
        }
        
        void OnDisable()
        {
            PlayerHealth.playerDied -= stopTimer;
        }

        void Start() {
            masterAudioEvent = GetComponent<MasterAudioEvent>();
            // The Timeline may sit on this object or on a parent. beginTimer uses
            // masterAudioEvent, so it needs Start to have run first.
            timeline = GetComponentInParent<Timeline>();
        }

        public void beginTimer()
        {
            startTimer = true;

            masterAudioEvent.Play("WW_Ambience");
        }

        void stopTimer()
        {
            startTimer = false;
        }

        public void addEnemy(GameObject go)
        {
            enemies.Add(go);
            // Invoke throws if nothing has subscribed, so a listener must be registered before
            // enemies are added or removed.
            enemiesUpdated.Invoke(enemies);
        }

        public void removeEnemy(GameObject go)
        {
            enemies.Remove(go);
            enemiesUpdated.Invoke(enemies);
        }

        void Update()
        {
            if (startTimer)
            {
                // The check runs before the add, so the last increment can push the timer past the
                // limit. The following frame then takes the else branch.
                if (transitionTimer <= finalSpawnTimer)
                {
                    transitionTimer += timeline.deltaTime;
                    transitionAmount = finalSpawnTimer - Mathf.RoundToInt(transitionTimer);
                }
                else
                {
                    startTimer = false;
                    Common.Singleton<SpawnManager>.Instance.stopSpawning = true;
                }
            }
        }

        public void transition()
        {
            if (!hasTransitioned)
            {
                // The flag is set before the event is raised, so a handler that calls transition
                // again does not raise it a second time.
                hasTransitioned = true;
                beginTransition();
            }
        }
    }
}
