/*
 * Points an indicator toward the boss and fades it in or out depending on whether the boss can be
 * seen from the camera. Each frame it aims at the target, clamps local pitch and yaw to a cone,
 * and raycasts for walls or obstacles. It then fades the indicator and particle trail and places
 * the container at the target's distance. Once the distance reaches the boss's escapeDistance, it
 * raises two end-demo events and disables itself.
 */
using UnityEngine;
using Elralia.Boss;
using Elralia.EventsSystem;
using Chronos;

namespace Elralia.Player
{
    public class PlayerBossIndicator : MonoBehaviour
    {
        [SerializeField]
        Timeline timeline;

        [HideInInspector]
        public GameObject currentTarget;

        public GameObject container;
        public GameObject indicator;
        public GameObject boss;
        public GameObject Info;
        public ParticleSystem bossIndicatorObject;
        [HideInInspector]
        public int mode = 1;
        float distance;
        Vector3 targetDirectionVector;

        bool targetVisible;
        float scaleMult = 1;
        float alphaTarget;
        Material trailMat;

        BossAI bossAI;

        void Awake()
        {
            Init();
        }

        // Init
        void Init()
        {
            if (boss != null)
            {
                bossAI = boss.GetComponent<BossAI>();
            }
            else
            {
                // With no boss assigned, the first BossAI in the scene is used. If none exists,
                // currentTarget stays null and Update does nothing.
                bossAI = FindObjectOfType(typeof(BossAI)) as BossAI;
                if (bossAI != null)
                {
                    boss = bossAI.gameObject;
                }
            }

            // Copies the trail material, so color changes below affect only this indicator.
            // alphaTarget is still 0 here, so the trail starts transparent.
            trailMat = new Material(bossIndicatorObject.GetComponent<ParticleSystemRenderer>().trailMaterial);
            trailMat.color = new Color(1f, 0f, 0f, alphaTarget);
            bossIndicatorObject.GetComponent<ParticleSystemRenderer>().trailMaterial = trailMat;

            if (boss != null)
            {
                currentTarget = boss;
            }
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            if (currentTarget != null)
            {
                targetDirectionVector = (currentTarget.transform.position - Camera.main.transform.position).normalized;
                distance = Vector3.Distance(transform.position, currentTarget.transform.position);
                // alpha is the fraction of the escape distance covered. With escapeDistance 50 and
                // distance 25, alpha is 0.5.
                float alpha = Mathf.Clamp(distance / bossAI.escapeDistance, 0, 1);

                Quaternion targetRot = Quaternion.LookRotation(targetDirectionVector);
                
                // The allowed cone widens from 30 to 35 degrees as alpha rises. At alpha 0.5 the
                // limit is 32.5, so the negative limit is 327.5.
                Vector2 max = Vector2.Lerp(new Vector2(30f, 30f), new Vector2(35f, 35f), alpha);
                Vector2 maxPositive = new Vector2(max.x, max.y);
                Vector2 maxNegative = new Vector2(360f - max.x, 360f - max.y);
                
                transform.rotation = targetRot;
                Vector2 currentRot = new Vector2(transform.localEulerAngles.x, transform.localEulerAngles.y);

                targetVisible = true;
                
                // localEulerAngles run 0 to 360, so values above 180 are negative tilts. A pitch
                // between 180 and 327.5 lies past the negative limit, so it is clamped and the
                // target counts as off view.
                if (transform.localEulerAngles.x < maxNegative.x)
                {
                    if (transform.localEulerAngles.x > 180f)
                    {
                        currentRot.x = maxNegative.x;
                        targetVisible = false;
                    }
                }
                // A pitch between the positive limit and 180 is clamped the same way on the other
                // side.
                if (transform.localEulerAngles.x > maxPositive.x)
                {
                    if (transform.localEulerAngles.x < 180f)
                    {
                        currentRot.x = maxPositive.x;
                        targetVisible = false;
                    }
                }
                
                if (transform.localEulerAngles.y < maxNegative.y)
                {
                    if (transform.localEulerAngles.y > 180f)
                    {
                        currentRot.y = maxNegative.y;
                        targetVisible = false;
                    }
                }
                if (transform.localEulerAngles.y > maxPositive.y)
                {
                    if (transform.localEulerAngles.y < 180f)
                    {
                        currentRot.y = maxPositive.y;
                        targetVisible = false;
                    }
                }
                
                // Vector3.up.z is 0, which removes any roll.
                transform.localEulerAngles = new Vector3(currentRot.x, currentRot.y, Vector3.up.z);

                RaycastHit hit;
                if (targetVisible)
                {
                    if (Physics.Raycast(Camera.main.transform.position, targetDirectionVector, out hit, distance))
                    {
                        // Only wall or obstacle layers hide the target. Hits on any other layer
                        // leave it visible.
                        if (hit.collider.gameObject.layer == LayerMask.NameToLayer(ElraliaGameManager.WallLayerName) 
                            || hit.collider.gameObject.layer == LayerMask.NameToLayer(ElraliaGameManager.ObstacleLayerName))
                        {
                            targetVisible = false;
                        }
                    }
                }

                if (!targetVisible)
                {
                    // Not Visible
                    alphaTarget = 1;
                }
                else
                {
                    // Visible

                    // Match target rotation
                    bossIndicatorObject.transform.localRotation = Quaternion.RotateTowards(bossIndicatorObject.transform.localRotation, currentTarget.transform.rotation, 1);

                    if (currentTarget == boss)
                    {
			scaleMult = Mathf.MoveTowards(scaleMult, 1, 2);
                        // The trail fades in only past half the escape distance. alpha 0.5 gives
                        // 0, alpha 0.75 gives 0.5, and alpha 1 gives 1.
                        alphaTarget = Mathf.Max(0, (-1 + (alpha * 2)));
                    }
                }

                if (targetVisible)
                {
                    // Fades the indicator toward transparent while the target is seen, and toward
                    // faint red when it is hidden. The rate is rescaled by Time.timeScale as the
                    // arms are.
                    indicator.GetComponent<Renderer>().material.color = Color.Lerp(indicator.GetComponent<Renderer>().material.color, new Color(0, 0, 0, 0), timeline.deltaTime * (1/Time.timeScale));
                }
                else
                {
                    // NonVisible
                    indicator.GetComponent<Renderer>().material.color = Color.Lerp(indicator.GetComponent<Renderer>().material.color, new Color(1f, 0f, 0f, 0.1f), timeline.deltaTime * (1 / Time.timeScale));
                }


                container.transform.localRotation = currentTarget.transform.rotation;
                // Places the container along this object's forward at the target's distance,
                // turned to match the target.
                container.transform.localPosition = new Vector3(0, 0, distance);

                // Scale grows with distance. 50 units gives a scale of 1.
                bossIndicatorObject.transform.localScale = Vector3.one * (distance * .02f);
                
                // The color shifts from yellow to red as alpha nears 1. Opacity moves at most 0.02
                // per frame, so a full fade takes 50 frames.
                trailMat.color = new Color(1f, 1f - alpha, 0f, Mathf.MoveTowards(trailMat.color.a, alphaTarget, 0.02f));

		ParticleSystem.ShapeModule shapeMod = bossIndicatorObject.shape;
                // The particle shape radius shrinks from 12 to 8 as the boss is approached toward
                // escape.
                shapeMod.radius = Mathf.Lerp(12f, 8f, alpha);

                if (alpha >= 1 && Info != null)
                {
                    // Raises end-demo events 0 and 2, then disables the component so they fire
                    // once.
                    EventsJunction.instance.Raise<EndDemoSequenceEvent>(new EndDemoSequenceEvent(0));
                    EventsJunction.instance.Raise<EndDemoSequenceEvent>(new EndDemoSequenceEvent(2));
                    this.enabled = false;
                }
            }
        }
    }
}
