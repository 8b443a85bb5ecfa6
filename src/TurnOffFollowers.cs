/*
 * Deactivates, at start, the object holding the first Rigidbody found here or in children.
 */
using UnityEngine;

public class TurnOffFollowers : MonoBehaviour 
{
	GameObject follower;
	// Use this for initialization
	void Start () 
	{
		follower = transform.GetComponentInChildren<Rigidbody>().transform.gameObject;
		follower.SetActive (false);
	}
}
