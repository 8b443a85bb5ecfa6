/*
 * Makes a click on this enemy fire the weapon held in the weapon holder. Start caches the holder
 * from the gameplay manager, and the enter and exit handlers do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Cyborg
{
	public class EnemyGazeHandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
	{
		GameObject weaponHolder;
		
		CyborgGameplayManager cyborgGameplaymanagerRef;

		void Start ()
		{
	        cyborgGameplaymanagerRef = CyborgGameplayManager.Instance;
	        this.weaponHolder = cyborgGameplaymanagerRef.weaponHolder;
		}

		#region Pointer	

		public void OnPointerEnter(PointerEventData eventData)
		{
		}

		public void OnPointerExit(PointerEventData eventData)
		{
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			// Relies on Start having already cached weaponHolder. Each click makes one DwellFiring
			// call.
			this.weaponHolder.GetComponent<CyborgWeapon>().DwellFiring();

		}

		#endregion 
		
	}
}
