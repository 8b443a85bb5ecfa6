/*
 * A component with no behaviour of its own; Start and Update are empty.
 */
using UnityEngine;

namespace Elralia.Boss
{
	public class TailCollider : MonoBehaviour
	{
		void Start()
		{

		}

		void Update()
		{

		}

	}
}
