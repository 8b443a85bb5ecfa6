/*
 * Enabling this object ends the game through the gameplay manager's GameOver(false), then turns
 * itself off so it can be enabled again.
 */
using UnityEngine;

namespace Cyborg
{
    public class ReturnToHub : MonoBehaviour
    {

        public GameObject gameManager;

        void OnEnable()
        {
            gameManager.GetComponent<Cyborg.CyborgGameplayManager>().GameOver(false);
            gameObject.SetActive(false);
        }

    }
}
