/*
 * Eases the arms' rotation each frame toward the main camera's view, or toward the line from the
 * camera to currentTarget when one is set. While a target is held, it also nudges the arms
 * slightly forward. Turning speed uses the serialized Chronos timeline's delta time.
 */
using UnityEngine;
using Chronos;

namespace Elralia.Player
{
    public class ArmsProceduralAnimation : MonoBehaviour
    {
        [HideInInspector]
        public GameObject currentTarget;
        float forwardMult;
        [SerializeField]
        Timeline timeline;
        [HideInInspector]
        public float timeScaleMult = 1;

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
            // Multiplying delta time by this offsets Unity's global Time.timeScale. For example, a
            // scale of 0.5 gives a factor of 2.
            timeScaleMult = 1 / Time.timeScale;

            //Aim arms to target or camera forward
            if (currentTarget == null)
            {
                // The Slerp factor is a fraction of the remaining angle, not a speed. With a 0.02
                // step the factor is 0.1, so each frame turns 10% of the way.
                transform.rotation = Quaternion.Slerp(
                                        transform.rotation, //from
                                        Camera.main.transform.rotation, //to
                                        timeline.deltaTime * timeScaleMult * 5
                                     );
                forwardMult = 0;
            }
            else
            {
                // Aims along the camera-to-target vector with the camera's up. The higher factor
                // of 8 makes locking on faster than returning to the view.
                transform.rotation = Quaternion.Slerp(
                                        transform.rotation, //from
                                        Quaternion.LookRotation(//to
                                             (currentTarget.transform.position - Camera.main.transform.position), //forward vector
                                             Camera.main.transform.up //up vector
                                        ),//to
                                        timeline.deltaTime * timeScaleMult * 8
                                     );
                forwardMult = 0.2f;
            }


            // Move arms forward position when closer to target
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, Vector3.zero + Camera.main.transform.forward * forwardMult, 0.01f);

        }
    }
}
