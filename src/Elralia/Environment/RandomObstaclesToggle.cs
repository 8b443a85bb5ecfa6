/*
 * Re-rolls which child obstacles are active every time this object is enabled.
 */
using UnityEngine;

namespace Elralia.Environment
{
    public class RandomObstaclesToggle : MonoBehaviour
    {

        private RandomObstacle[] obstacles;
        public float obstacleOdds = 2;

        void OnEnable()
        {
            // Includes inactive children so obstacles hidden on a previous enable can be drawn
            // again.
            obstacles = GetComponentsInChildren<RandomObstacle>(true);
            toggleobstacles(false);
            randomActivateobstacles(obstacleOdds);
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }

        private void toggleobstacles(bool toggle)
        {
            foreach (RandomObstacle o in obstacles)
            {
                o.gameObject.SetActive(toggle);
            }
        }

        private void randomActivateobstacles(float odds)
        {
            foreach (RandomObstacle o in obstacles)
            {
                // Each obstacle turns on with about a 1/odds chance; with odds 2, the float roll
                // in [0, 2] is below 1 about half the time.
                if (Random.Range(0, odds) < 1.0f)
                    o.gameObject.SetActive(true);
            }
        }
    }
}
