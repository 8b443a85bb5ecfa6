using UnityEngine;

namespace Elralia.Environment
{
    /// <summary>
    /// On Start, sets toggledObject's active state to setActive. With the default, that hides it.
    /// </summary>
    public class ToggleObject : MonoBehaviour
    {

        public GameObject toggledObject;
        public bool setActive = false;
        // Use this for initialization
        void Start()
        {
            if (toggledObject != null)
                toggledObject.SetActive(setActive);
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
