using UnityEngine;
using System.Collections;
using Chronos;
using DarkTonic;
using DarkTonic.MasterAudio;
using UnityEngine.EventSystems;
using Elralia.Player;
using Elralia.Boss;

namespace Elralia
{
    /// <summary>
    /// On pause, disables player, boss and pointer raycasts and mutes audio after a delay; on
    /// unpause, audio is restored first and control returns a frame later.
    /// </summary>
    public class AMPauseHandler : MonoBehaviour
    {
        // Reference to elralia manager 
        public ElraliaGameManager aqManagerRef;
        // Reference to player 
        public PlayerControl aqMovement;
        // Reference to boss movement
        public BossMovement bossMovement;
        // Reference to boss AI
        public BossAI bossAI;
        // Reference to player raycasters
        public PhysicsRaycaster playerCaster;

        Timeline timeline;
        bool mutePref;
        Coroutine pauseVolume;

        // Use this for initialization
        void Start()
        {
            // Get timeline reference
            timeline = GetComponent<Timeline>();

            // Subscribe to Pause event
            aqManagerRef.GamePaused += PauseActivated;


            // Read once at start; with the mute preference set, pause and unpause leave audio
            // alone.
            mutePref = aqManagerRef.ApplicationManager.PlayerPrefsManager.GetPreference<bool>("Belrarex.Mute", false).Value;
        }

        void PauseActivated(bool status)
        {
            if (status)
            {
                // Disable Player Controller 
                aqMovement.enabled = false;

                // Disable Boss Movement and AI
                bossMovement.enabled = false;
                bossAI.enabled = false;

                // Disable raycast
                playerCaster.enabled = false;

                // Mute Master Volume
                if (!mutePref)
                    pauseVolume = StartCoroutine(pauseMasterVolume());
            }
            else
            {
                // Waiting for end of frame keeps the unpausing input from reaching the re-enabled
                // player and raycaster in the same frame.
                StartCoroutine(YieldUnPause(new WaitForEndOfFrame()));
            }

        }

        IEnumerator YieldUnPause(YieldInstruction yieldInst)
        {
            // Restore master volume, dropping a mute still waiting on its delay
            if (pauseVolume != null)
                StopCoroutine(pauseVolume);
            if (!mutePref)
                UnpauseMasterVolume();

            yield return yieldInst;

            // Enable Player Controller 
            aqMovement.enabled = true;

            // Enable Boss Movement and AI
            if(!ElraliaGameManager.isDemoComplete)
                bossMovement.enabled = true;

            bossAI.enabled = true;
            // Enable raycast
            playerCaster.enabled = true;
        }

        // Pause Master Volume Coroutine
        IEnumerator pauseMasterVolume()
        {
            // Timeline-scaled wait; if the timeline is itself paused this may not finish until it
            // resumes.
            yield return timeline.WaitForSeconds(0.5f);
            MasterAudio.PauseEverything();
            MasterAudio.MuteEverything();
            // Pausing the mixer also pauses the "Muted" mixer.
            MasterAudio.PauseMixer(); // Pause "Muted" Mixer
        }

        void UnpauseMasterVolume()
        {
            MasterAudio.UnpauseEverything();
            MasterAudio.UnmuteEverything();
            MasterAudio.UnpauseMixer();
        }

        void OnDestroy()
        {
            // Drops references so destroyed objects are not held after this handler goes away.
            aqManagerRef = null;
            aqMovement = null;
            bossMovement = null;
            bossAI = null;
            playerCaster = null;
            timeline = null;
        }
    }
}
