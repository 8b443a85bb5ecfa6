/*
 * Empty marker whose transform supplies a car respawn position and rotation.
 */
using UnityEngine;

namespace Lormeren.Car
{
	public class CarRespawnPosition : MonoBehaviour
	{
	}
}
