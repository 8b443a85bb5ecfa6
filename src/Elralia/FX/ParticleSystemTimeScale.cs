using UnityEngine;

namespace Elralia.FX
{
	public class ParticleSystemTimeScale : MonoBehaviour
    {
		private ParticleSystem pSys;
		public bool invertTimescale = false;

		// Use this for initialization
		void Start()
		{
			pSys = GetComponent<ParticleSystem>();
		}
		
		// Update is called once per frame
		void Update()
		{
			var main = pSys.main;
			// Inverted mode speeds particles up as time slows. A time scale of 0.5 gives speed 2;
			// at a time scale of 0 the speed is left as it was.
			if (!invertTimescale)
				main.simulationSpeed = Time.timeScale;
			else if (Time.timeScale > 0f)
				main.simulationSpeed = 1 / Time.timeScale;
		}
	}
}
