using UnityEngine;

namespace PelveTor.WW {

    /// <summary>
    /// General class for controlling PelveTor state.  Right now only controls animation start/stop
    /// but can be expanded upon to control HP if wanted, etc.
    /// </summary>
    public class DemiGoddess : Common.Singleton<DemiGoddess>
    {
        //Can be subscribed for events.  Currently used through the Animation Controller.
        public delegate void GoddessEvent();
        public static event GoddessEvent stopAllAnims;
        public static event GoddessEvent startPunching;
        public static event GoddessEvent stopPunching;

        //Chronos's Timeline
        Chronos.Timeline timeline;

        GameObject weapons;
        Animator anim;

        [SerializeField]
        private bool canPunch = false;

        public bool CanPunch { get { return canPunch; } }

        [HideInInspector]
        public int punchForce = 60;

        //The damage the player receives is multiplied by this value (eg. if its 0.5, the player is receiving half the damage of the enemy)
        [Range(0.0f, 1.0f)]
        public float damageReduction = 0.5f;

        //Used for whether or not the player can activate a boosh blast
        private bool isTransforming = false;
        public bool IsTransforming { get { return isTransforming; } }

        //Coroutine used to briefly pause before the boosh transition activates.
        System.Collections.IEnumerator transformCoroutine;

        private void OnEnable()
        {
            //These observe variables/functions from WWManager
            WWManager.beginTransition += new WWManager.WWTransformEvent(beginTransition);
        }

        private void OnDisable()
        {
            WWManager.beginTransition -= new WWManager.WWTransformEvent(beginTransition);
        }

        // Start is called before the first frame update
        void Start()
        {            
            timeline = GetComponentInParent<Chronos.Timeline>();
        }

        private void beginTransition()
        {
            //Setting this variable immediately so the players gaze will no longer respond
            isTransforming = true;
            //Activate the boosh after 0.25 seconds
            transformCoroutine = startAnims();
            StartCoroutine(transformCoroutine);
        }

        private System.Collections.IEnumerator startAnims()
        {
            //This fires the finale activating events in the animation controller.
            stopAllAnims();
            //Slight pause
            yield return timeline.WaitForSeconds(.25f);

            //Allow gaze to start responding again
            isTransforming = false;
            //Activate the boosh
            GetComponent<Boosh>().doBoosh();
        }
    }
}
