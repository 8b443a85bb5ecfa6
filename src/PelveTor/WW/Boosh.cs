using LannoLor.Application.Game;
using Common;
using Common.Time;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common.Scripts.Audio;

namespace PelveTor.WW
{
    /// <summary>
    /// Knocks every tracked enemy toward a guide point near their centre, damages them and slows
    /// the level clock for a few seconds.
    /// </summary>
    public class Boosh : MonoBehaviour
    {
        Chronos.Timeline timeline;

        private MasterAudioEvent masterAudioEvent;

        public GameManager gameManager;

        public GameObject BooshGO;

        private WWManager wwManagerRef;
        private ScoreManager scoreManagerRef;

        public Animation booshAnim;

        [Tooltip("Shuffle enemy order on boosh to make the effect look more random.")]
        public bool ShuffleEnemies;


        private List<Vector3> targetPositions = new List<Vector3>();
        private List<Vector3> startPositions = new List<Vector3>();
        private List<GameObject> booshedEnemies = new List<GameObject>();


        public PelveTorManager wwManager;

        private int booshDamage = 100;
        private int adjustedDamage;

        /// <summary>
        /// Working values reused every frame to avoid new allocations.
        /// </summary>
        private Vector3 sum = Vector3.zero;

        public Transform booshGuide;
        private Vector3 guidePos;
        private Vector3 centroid = Vector3.zero;

        private Vector3 variance = Vector3.zero;
        [Tooltip("Show the visual aid that the enemies will be flying towards when booshed.")]
        public bool showBooshDebug;

        private bool activateCentroid;

        [Tooltip("How far the enemies are booshed.")]
        public float BooshHorizontal = 30f;
        [Tooltip("How much verticality enemies move in the boosh.")]
        public float BooshVertical = 15f;
        [Tooltip("How spread out the enemies will become along the X/Y/Z axes when booshed.")]
        public Vector3 BooshSpread = new Vector3(12, 5, 12);

        public List<Collider> ColsToDisable = new List<Collider>();

        private bool startMovingEnemies;

        private float t;

        private void OnEnable()
        {
            WWManager.beginTransition += activateCentroidFunc;
            SpawnManager.ReadyForFinale += disableAttackColliders;

            activateCentroid = false;
            // The guide stays hidden unless debug display is on.
            booshGuide.GetComponent<MeshRenderer>().enabled = false;
        }

        private void OnDisable()
        {
            WWManager.beginTransition -= activateCentroidFunc;
            SpawnManager.ReadyForFinale -= disableAttackColliders;
        }

        // Use this for initialization
        private void Start()
        {
            masterAudioEvent = GetComponent<MasterAudioEvent>();

            timeline = GetComponentInParent<Chronos.Timeline>();

            // Replaces the serialized default with the attack's value at start.
            booshDamage = Singleton<PlayerAttack>.Instance.booshDamage;

            wwManagerRef = Singleton<WWManager>.Instance;
            scoreManagerRef = Singleton<ScoreManager>.Instance;

            if (showBooshDebug)
            {
                booshGuide.GetComponent<MeshRenderer>().enabled = true;
                activateCentroid = true;
            }
        }

        //Activate the centroid slot
        private void activateCentroidFunc()
        {
            activateCentroid = true;
        }

        //Disable all the attack die colliders
        private void disableAttackColliders()
        {
            foreach(Collider c in ColsToDisable)
            {
                c.enabled = false;
            }
        }


        //Call the Boosh effect
        public void doBoosh()
        {
            // Both run together: the slowdown starts at once and the knockback 0.3 s later.
            StartCoroutine(hideShow());
            StartCoroutine(applyBooshEffect());
        }



        //Knock over all affected enemies and send them flying toward the boosh guide
        //Enemies take boosh damage
        private IEnumerator applyBooshEffect()
        {
            yield return timeline.WaitForSeconds(.3f);
            masterAudioEvent.Play("WW_Bracelet_Boosh");

            //Play the Boosh animation
            booshAnim.gameObject.SetActive(true);
            booshAnim.Play("Boosh_Sphere_01");

            //Move The Enemies to random positions relative to the guide position
            guidePos = booshGuide.position;


            //Shuffle the enemy positions
            if (ShuffleEnemies)
            {
                // Shuffling changes the order the list is walked in, not which enemies are hit.
                HelperClass.Shuffle(wwManagerRef.Enemies);
            }

            targetPositions.Clear();
            startPositions.Clear();
            booshedEnemies.Clear();

            // Target and start lists are filled in list order; Update later reads them back by
            // each enemy's place in booshedEnemies.
            foreach (GameObject go in wwManagerRef.Enemies)
            {
                variance = new Vector3(
                    Random.Range(-BooshSpread.x, BooshSpread.x),
                    Random.Range(-BooshSpread.y, BooshSpread.y), 
                    Random.Range(-BooshSpread.z, BooshSpread.z));

                // Example: a spread of (12, 5, 12) puts each target within 12 units horizontally
                // and 5 vertically of the guide.
                targetPositions.Add(guidePos + variance);
                startPositions.Add(go.transform.position);
                booshedEnemies.Add(go);

                //Boost the Boosh damager when applied to Enemies
                adjustedDamage = booshDamage * 50;

                //Knock the enemies over
                go.GetComponent<EnemyMove>().KnockOver();

                go.GetComponent<EnemyHealth>().takeDamage(adjustedDamage, DamageType.boosh);
                scoreManagerRef.updateScore(ScoreTypes.boosh);

            }

            // Positions are stored before this flag is set, so Update never reads lists that are
            // still filling.
            t = 0;
            startMovingEnemies = true;
        }


        //Play the boosh animation and slow the game down for a moment
        private IEnumerator hideShow()
        {
            //Play the animation on the attack die
            Singleton<PlayerAttack>.Instance.setAnimation(AnimTypes.Boosh);
            BooshGO.SetActive(true);
            BooshGO.GetComponentInChildren<Animator>().Play("Boosh");

            //Slow the game down
            gameManager.ApplicationManager.TimeManager.GetClockController<SelravexClockController>().LevelClock.localTimeScale = .5f;

            //Wait
            yield return timeline.WaitForSeconds(3f);

            //Restore normal speed
            gameManager.ApplicationManager.TimeManager.GetClockController<SelravexClockController>().LevelClock.localTimeScale = 1;

            //Hide the attack ui and signal for the game to resume
            wwManager.GameQuit();

        }


        // Update is called once per frame
        private void Update()
        {
            // Nothing is tracked or moved until the transition event, or debug display, turns this
            // on.
            if (activateCentroid)
            {
                sum = Vector3.zero;
                centroid = Vector3.zero;

                //Find all the currently available enemies then move the boosh center TOWARDS them
                foreach (GameObject enemy in wwManagerRef.Enemies)
                {
                    sum += enemy.transform.position;
                }

                // Avoids dividing by zero when no enemies remain.
                if (wwManagerRef.Enemies.Count != 0)
                {
                    centroid = sum / wwManagerRef.Enemies.Count;
                }
                else
                {
                    centroid = Vector3.zero;
                }

                //Place the guide object on the centroid, offset along the camera's forward direction
                booshGuide.position = centroid + new Vector3(Camera.main.transform.forward.x * 30f, 15, Camera.main.transform.forward.z * 30f);

                if (startMovingEnemies)
                {
                    //Move the enemies toward the guide position
                    t = Mathf.Clamp01(t + timeline.deltaTime / 3f);

                    foreach (GameObject enemy in wwManagerRef.Enemies)
                    {
                        // Only the booshed enemies move, each on its own stored path; enemies
                        // spawned since are left alone.
                        int i = booshedEnemies.IndexOf(enemy);
                        if (i >= 0)
                        {
                            enemy.transform.position = Vector3.Lerp(startPositions[i], targetPositions[i], t);
                        }
                    }

                    // The move ends once the enemies reach their targets.
                    startMovingEnemies = t < 1f;
                }
            }
        }
    }
}
