/*
 * When this component is disabled or its object deactivated, hides and shows the listed
 * GameObjects, then disables and enables the listed components, skipping null entries. Hiding runs
 * before showing, so an object or component in both lists ends up shown or enabled.
 */
using UnityEngine;

namespace Cyborg
{
    public class enableOnDisable : MonoBehaviour
    {

        public GameObject[] objectsHide;
        public MonoBehaviour[] monoHide;
        public GameObject[] objectsShow;
        public MonoBehaviour[] monoShow;

        void OnDisable()
        {
            foreach (GameObject i in objectsHide)
            {
                if (i != null)
                    i.SetActive(false);
            }
            foreach (GameObject i in objectsShow)
            {
                if (i != null)
                    i.SetActive(true);
            }
            foreach (MonoBehaviour i in monoHide)
            {
                if (i != null)
                    i.enabled = false;
            }
            foreach (MonoBehaviour i in monoShow)
            {
                if (i != null)
                    i.enabled = true;
            }
        }

    }

}
