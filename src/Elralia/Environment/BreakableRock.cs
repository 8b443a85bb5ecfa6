using UnityEngine;

namespace Elralia.Environment
{
    /// <summary>
    /// Has no behaviour in its shown methods.
    /// </summary>
    public class BreakableRock : MonoBehaviour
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
