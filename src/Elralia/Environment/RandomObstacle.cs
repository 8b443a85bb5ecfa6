using UnityEngine;

namespace Elralia.Environment
{
    /// <summary>
    /// Has no logic of its own. RandomObstaclesToggle finds these components to switch them on or
    /// off.
    /// </summary>
    public class RandomObstacle : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
