/*
 * Chains level module instances in array order at scene start: each assigned instance is linked to
 * the nearest earlier assigned one, told to connect to it, and has its colliders switched on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Elralia.Environment;

namespace Elralia
{
    public class LevelModuleTester : MonoBehaviour
    {
        [System.Serializable]
        public struct levelModuleList
        {
            public GameObject prefab;
            [HideInInspector] public GameObject temp;
            [HideInInspector] public GameObject instance;
        }

        public levelModuleList[] modules;
        private levelModuleList[] modulesCutoff;
        private bool gameRunning;

        private void Awake()
        {
            gameRunning = true;
        }

        // Start is called before the first frame update
        void Start()
        {
            // Holds the LevelModule of the last entry that had an instance, so entries with no
            // instance are passed over and the chain bridges them.
            LevelModule previousModule = null; 
            
            for(int i = 0; i < modules.Length; i++)
            {
                if (modules [i].instance != null)
                {
                    // Example: with instances at indices 0 and 2 and index 1 empty, index 0 is
                    // only enabled, while index 2 links to index 0 and connects to it.
                    if (previousModule != null)
                    {
                        modules[i].instance.GetComponent<LevelModule>().previousModule = previousModule;
                        modules[i].instance.GetComponent<LevelModule>().connectToPreviousLevelModule();
                    }
                    previousModule = modules[i].instance.GetComponent<LevelModule>();
                    modules[i].instance.GetComponent<LevelModule>().toggleColliders(true);
                }
            }
        }
    }
}
