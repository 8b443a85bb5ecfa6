using UnityEngine;

namespace PelveTor.WW
{
	public class PlayerWall : MonoBehaviour 
	{

		// Use this for initialization
		void Start () 
		{
			// The "PlayerWall" layer must exist in the project settings; the layer is set at
			// runtime, not in the scene.
			gameObject.layer = LayerMask.NameToLayer ("PlayerWall");
		}
	}
}
