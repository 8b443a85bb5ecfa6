/*
 * Gives each subclass one static instance, claimed in Awake and released in OnDestroy, so Instance
 * is null before the first Awake and after that object is destroyed.
 */
using UnityEngine;

namespace Common {
    public class Singleton<T> : MonoBehaviour where T : Singleton<T> {
        private static T instance;
        public static T Instance
        {
            get
            {
                return instance;
            }
        }

        public static bool IsInitialized
        {
            get
            {
                return instance != null;
            }
        }

        protected virtual void Awake()
        {
            if ( instance != null )
            {
                Debug.LogErrorFormat("Trying to instantiate a second instance of singleton class {0}", GetType().Name);
            }
            else
            {
                instance = (T)this;
            }
        }

        protected virtual void OnDestroy()
        {
            // Only the registered copy clears the slot, so destroying a duplicate leaves Instance
            // intact.
            if ( instance == this )
            {
                instance = null;
            }
        }
    }
}
