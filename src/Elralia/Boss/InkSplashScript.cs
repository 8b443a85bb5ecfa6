/*
 * Shows its Canvas for three seconds each time runInk is called; CancelInvoke restarts the three
 * seconds if runInk is called again while the canvas is shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elralia.Boss
{
	public class InkSplashScript : MonoBehaviour
	{
		Canvas canvasRef;

		void Start()
		{
			canvasRef = GetComponent<Canvas>();
			canvasRef.enabled = false;


		}

		public void runInk()
		{
			CancelInvoke();
			canvasRef.enabled = true;
			Invoke("showInkNew", 3f);
		}
		void showInkNew()
		{
			canvasRef.enabled = false;

		}
		void Update()
		{
		}
	}
}
