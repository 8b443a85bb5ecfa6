/*
 * On game start, sets the main camera's far clip plane to the distance where fog hides geometry:
 * the fog end distance for linear fog, and for the exponential modes the distance at which the fog
 * factor falls to 0.0019.
 */
using UnityEngine;
using Elralia.EventsSystem;

namespace Elralia.FX
{	
	public class FogFarPlaneClip : MonoBehaviour
	{
		void OnEnable()
		{
			EventsJunction.instance.AddListener<GameBeginEvent>(HandleGameStart);
		}
		void OnDisable()
		{
			EventsJunction.instance.RemoveListener<GameBeginEvent>(HandleGameStart);
		}

		void HandleGameStart(GameBeginEvent ev)
		{
			
			// Example: exponential fog with density 0.05 gives ln(1/0.0019) ≈ 6.27, so a far plane
			// of about 125 units.
			if (RenderSettings.fogMode == FogMode.Linear)
			{
				Camera.main.farClipPlane = RenderSettings.fogEndDistance;
			}
			else if (RenderSettings.fogMode == FogMode.Exponential)
			{
				//e^-d*dc = 0.0019f.  ln
				Camera.main.farClipPlane = Mathf.Log(1 / 0.0019f) / RenderSettings.fogDensity;
			}
			else if (RenderSettings.fogMode == FogMode.ExponentialSquared)
			{
				//e^-(d*dc)^2 = 0.0019f.  sqrt ln sqrt
				Camera.main.farClipPlane = Mathf.Sqrt(Mathf.Log(1 / 0.0019f)) / RenderSettings.fogDensity;
			}

		}
	}
}
