using Lormeren.Car;
using JetBrains.Annotations;
using LannoLor.Application.Game;
using UnityEngine;
using UnityEngine.Events;

namespace Lormeren
{
    /// <summary>
    /// The finish line. The first car over it ends the race: the player's car wins, a rival's
    /// loses. The line then goes, the player's car stops out of the race (no car can hit it, so its
    /// health and the result stay) and raceEnded is raised.
    /// </summary>
    [RequireComponent(typeof(InteractionEvents))]
    public class FinishLine : MonoBehaviour
    {
        [SerializeField, UsedImplicitly]
        private LormerenGameManager gameManager;

        [SerializeField, UsedImplicitly]
        private CarUserControl carUserControl;

        [SerializeField, UsedImplicitly]
        private UnityEvent raceEnded;

        private void Awake()
        {
            GetComponent<InteractionEvents>().OnTriggerEnterEvent.AddListener(TriggerEnterEvent);
        }

        private void TriggerEnterEvent(Collider other)
        {
            // Only a car's own collider counts, not the zones or wheels it carries.
            if (other.GetComponent<CarController>() == null)
            {
                return;
            }

            gameObject.SetActive(false);
            carUserControl.GetComponent<Rigidbody>().isKinematic = true;
            carUserControl.GetComponent<Collider>().enabled = false;
            raceEnded.Invoke();

            if (other.gameObject == carUserControl.gameObject)
            {
                gameManager.Win();
                gameManager.GameQuit();
            }
            else
            {
                // Lose quits the level itself.
                gameManager.Lose();
            }
        }
    }
}
