/*
 * Keeps a menu rig on the main camera's position and turns it toward the camera's pitch and yaw,
 * with roll dropped, faster the further the view strays. Pinning holds the rotation. openMenu and
 * resumeGame swap the pause button and the menu, and menu mode widens the zone in which the rig
 * turns slowly.
 */
using UnityEngine;

public class UIBodySpaceMenuController : MonoBehaviour {

	public float fastSpeed = 1.5f;
	public float slowSpeed;

	public float maxDelta;
	public float menuMaxDeltaOffset;
	Vector3 camRotDelta;

	[HideInInspector]
	public bool pinned;
	bool menuMode;
	Material menuBackgroundMaterial;

	public GameObject menuBackground;
	public GameObject menu; 
	public GameObject pauseButton;
	// Use this for initialization
	void Start () 
	{
		transform.position = Camera.main.transform.position;
		transform.rotation = Quaternion.Euler (Camera.main.transform.rotation.eulerAngles.x,Camera.main.transform.rotation.eulerAngles.y,0f);
		if (menu != null)
			menu.SetActive (false);

		if (menuBackground != null) 
		{
			menuBackgroundMaterial = menuBackground.GetComponent<Renderer> ().material;
		}

	
	}
	
	// Update is called once per frame
	void Update () 
	{
		float delta;
		if (!menuMode) 
		{
			// The dot of the two forwards is 1 when aligned and 0 at 90°. With maxDelta 0.5, a 60°
			// gap gives (1 - 0.5) / 0.5 = 1, i.e. fastSpeed.
			delta = ((1.0f - Vector3.Dot (Camera.main.transform.forward, transform.forward)) / maxDelta);
		} 
		else 
		{
			// With an offset of 0.1, a dot of 0.95 gives max(0, -0.05) = 0, so the rig turns at
			// slowSpeed.
			delta = Mathf.Max(0f,1.0f - Vector3.Dot (Camera.main.transform.forward, transform.forward) - menuMaxDeltaOffset) / maxDelta;

		}
			
		transform.position = Camera.main.transform.position;

		Vector3 newTarget = new Vector3 (Camera.main.transform.rotation.eulerAngles.x,Camera.main.transform.rotation.eulerAngles.y,0f);
		// SmoothStep clamps delta to 0..1; the resulting step is in degrees per frame, not scaled
		// by deltaTime.
		if (!pinned)
			transform.rotation = Quaternion.RotateTowards (transform.rotation, Quaternion.Euler(newTarget), Mathf.SmoothStep(slowSpeed, fastSpeed,delta));  


		scrollBackgroundOffset ();
	}

	void scrollBackgroundOffset ()
	{
		// Scrolls the background half a texture height per second; without a menuBackground there
		// is nothing to scroll.
		if (menuBackgroundMaterial == null)
			return;
		menuBackgroundMaterial.mainTextureOffset = new Vector2 (0, menuBackgroundMaterial.mainTextureOffset.y - 0.5f * Time.deltaTime);
	}

	public void openMenu ()
	{
		pauseButton.SetActive (false);
		menu.SetActive (true);
		pinned = false;
		menuMode = true;
	}

	public void resumeGame ()
	{
		pauseButton.SetActive (true);
		menu.SetActive (false);
		menuMode = false;
	}

	public void pin()
	{
		pinned = true;
	}

	public void unpin ()
	{
		pinned = false;
	}
}
