/*
 * Activates each non-null object in an inspector-assigned array when this component wakes.
 */
using UnityEngine;
 
public class UIActivateObjectsOnAwake : MonoBehaviour {
 
	public GameObject[] objectsToActivateOnAwake;
 
	void Awake () {
		
		for(int i = 0; i < objectsToActivateOnAwake.Length; i++) {
			if(objectsToActivateOnAwake[i] != null)
				objectsToActivateOnAwake[i].SetActive(true);
		}
		
	}
}
