/*
 * Holds the player's hit points, shield state and weapon selection, and keeps lists of the melee
 * enemies and enemy projectiles that other code reports as in range. Awake keeps one static
 * Instance. Start caches the gameplay manager singleton and its Timeline, and fills CurrentHp.
 * Each frame, Update places off-screen indicators for the tracked projectiles and, when head tilt
 * is enabled, feeds the transform's z rotation into HeadTilt, which toggles the shield. The input
 * handlers act only once the manager's gameStarted is set, and drive WeaponObject. TakeDamage
 * lowers CurrentHp, resets the point multiplier and calls GameOver when HP reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Greyman;
using Cyborg.UI;
using Chronos;
using Common;

namespace Cyborg
{
	public class CyborgPlayer : MonoBehaviour
	{
		public static CyborgPlayer Instance = null;

		public bool HeadTiltEnabled = false;
		public bool InputHoldToFire = false;
		public bool SingleTapShield = false;
		public int ShotsPerBurst = 0;
		
		public CyborgWeapon WeaponObject;
		public CapsuleCollider PlayerRange;

		[SerializeField]
		private Animator healthVignetteAnim;
		public RectTransform ProjectileIndicator;
		public Image ProjectileIndicatorImage;

		public AudioSource PlayerHitSound;

		public Image HealthBar;
		public Text MultiplierText;

		public Image WeaponImage;
		public Sprite BasicWeaponSprite;
		public Sprite RocketWeaponSprite;
		public Sprite SonicWeaponSprite;
		/// <summary>
		/// The weapon icon uses the first colour when the selected weapon is usable and the grey
		/// one when it is not.
		/// </summary>
		private readonly Color32 weaponColor = new Color32(0, 0, 255, 190);
		private readonly Color32 weaponDisabledColor = new Color32(139, 139, 139, 190);

		public float TiltActiveRange = 0f;
		private float headTilt;

		private bool shieldOn = false;
		private bool tiltLock = false;
		
		public int HitPointMax = 100;
		public int CurrentHp;
		
		public List<CyborgEnemy> MeleeEnemiesInRange = new List<CyborgEnemy>();
		public List<CyborgEnemyProjectile> EnemyProjectilesInRange = new List<CyborgEnemyProjectile>();

		public DamageUIRadial CyborgDamageUIRadial;
		public VignetteHealthController CyborgVignetteHealthController;
		public OffScreenIndicator OSIndicator;

		[SerializeField]
		private UnityEngine.Events.UnityEvent playerDamageSound;

		private Timeline timeline;
		private CyborgGameplayManager cyborgGameplaymanagerRef;

		public float SlowDownRate = 1f;

		//0 for basic, 1 for sonic, 2 for heavy
		private int currentWeaponValue = 0;

		public float HeadTilt {
			get {
				return headTilt;
			}
			// The shield toggles when the roll enters one of two bands. With TiltActiveRange 20, a
			// roll from 20 to 50 or from 310 to 340 toggles it. Setting tiltLock makes Update stop
			// sampling until the roll falls back under 20 or above 340, so one tilt gives one
			// toggle.
			set {
				headTilt = value;

				if (headTilt >= TiltActiveRange && headTilt <= 50f) {
					tiltLock = true;
					ShieldOn = !ShieldOn;
				}
				if (headTilt <= (360f - TiltActiveRange) && headTilt >= 310f) {
					tiltLock = true;
					ShieldOn = !ShieldOn;
				}
			}
		}

		public bool ShieldOn {
			get {
				return shieldOn;
			}
			// Values equal to the current state are ignored, and so is any change before the game
			// starts. Raising the shield in hold-to-fire mode also stops firing.
			set {
				if ((shieldOn == value) || !Singleton<CyborgGameplayManager>.Instance.gameStarted)
					return;

				shieldOn = value;

				if (InputHoldToFire && shieldOn == true) {
					DoHoldReleaseAction();
				}
			}
		}

		#region MonoBehaviour Methods

		private void Awake()
		{
			// A second player object destroys itself, so Instance always refers to the first one.
			if (Instance == null) {
				Instance = this;
			} else if (Instance != this) {
				Destroy(gameObject);
			}
		}

		// Use this for initialization
		void Start()
		{
			if (WeaponObject == null) {
				Debug.LogError("CyborgPlayer.cs: Start(): weaponObject is null");
			}
			
			if (ProjectileIndicator == null) {
				Debug.LogError("CyborgPlayer.cs: Start(): projectileIndicator is null");
			}

			cyborgGameplaymanagerRef = Singleton<CyborgGameplayManager>.Instance;
			timeline = cyborgGameplaymanagerRef.timelineWatch.GetComponent<Timeline>();

			CurrentHp = HitPointMax;

			WeaponImage.color = weaponColor;
		}

		// Update is called once per frame
		void Update()
		{
			CheckForOffScreenProjectiles();

			if (HeadTiltEnabled) {
				if (!tiltLock) {
					HeadTilt = transform.eulerAngles.z;
				} else if (transform.eulerAngles.z < TiltActiveRange || transform.eulerAngles.z > (360f - TiltActiveRange)) {
					tiltLock = false;
				}
			}
		}

		void OnDestroy()
		{
			// Instance is cleared only when the current holder is destroyed, not a rejected
			// duplicate.
			if (Instance == this) {
				Instance = null;
			}
		}
		
		#endregion
		
		public void TakeDamage(int damageValue)
		{
			//already dead
			if (CurrentHp == 0)
				return;

			//alive
			if (CurrentHp > 0) {
				// A hit on a living player plays the sound and flash, then resets the multiplier.
				// For example, with 10 HP and 25 damage, CurrentHp becomes -15, is clamped to 0
				// below, and GameOver runs. On that killing hit the hit sound and damage UI still
				// update.
				playerDamageSound.Invoke();
				healthVignetteAnim.SetTrigger("flash");
				CurrentHp -= damageValue;
				Singleton<CyborgGameplayManager>.Instance.SetPointMultiplierToDefault();
			}

			//dead now
			if (CurrentHp <= 0) {
				CurrentHp = 0;
				Singleton<CyborgGameplayManager>.Instance.GameOver(true);
			}

			if (PlayerHitSound != null) {
				PlayerHitSound.Play();
			}

			CyborgDamageUIRadial.UpdateDamageUI();
			CyborgVignetteHealthController.UpdateVignette(CurrentHp);
		}
		
		public void RestoreHealth()
		{
			CurrentHp = HitPointMax;
			// With CurrentHp equal to HitPointMax, the bar fill is always 1.
			HealthBar.fillAmount = (float)CurrentHp / (float)(HitPointMax * 1f);
		}

		#region Weaopn

		public void AddMeleeEnemyToList(CyborgEnemy cEnemy)
		{
			// Each enemy is listed once, and removing one that is not listed does nothing.
			if (!MeleeEnemiesInRange.Contains(cEnemy)) {
				MeleeEnemiesInRange.Add(cEnemy);
			}
		}

		public void RemoveMeleeEnemyFromList(CyborgEnemy cEnemy)
		{
			if (MeleeEnemiesInRange.Contains(cEnemy)) {
				MeleeEnemiesInRange.Remove(cEnemy);
				MeleeEnemiesInRange.TrimExcess();
			}
		}
		
		public void AddEnemyProjectileToList(CyborgEnemyProjectile cEnemyProjectile)
		{
			if (!EnemyProjectilesInRange.Contains(cEnemyProjectile)) {
				EnemyProjectilesInRange.Add(cEnemyProjectile);
			}
		}
		
		public void RemoveEnemyProjectileFromList(CyborgEnemyProjectile cEnemyProjectile)
		{
			if (EnemyProjectilesInRange.Contains(cEnemyProjectile)) {
				EnemyProjectilesInRange.Remove(cEnemyProjectile);
				EnemyProjectilesInRange.TrimExcess();
			}
		}

		public void ChangeWeaponIconColor(bool active)
		{
			WeaponImage.color = active ? weaponColor : weaponDisabledColor;
		}

		#endregion

		//STORED INPUT FUNCTIONS 
		#region Input Methods

		private void DoSingleTapAction()
		{
			if (!Singleton<CyborgGameplayManager>.Instance.gameStarted &&
			    WeaponObject.HitObject != null && WeaponObject.HitObject.name == "StartButton") {
				return;
			}
		}

		private void DoDoubleTapAction()
		{
			if (!Singleton<CyborgGameplayManager>.Instance.gameStarted)
				return;

			SwapWeapon();
		}

		//Does hold actuon only if player weapon is set for Hold to Fire AND hold to Fire is setup in the Inspector of the level lead
		private void DoHoldAction()
		{
			// Firing starts only in hold-to-fire mode with the shield down.
			if (!Singleton<CyborgGameplayManager>.Instance.gameStarted)
				return;

			if (!InputHoldToFire)
				return;

			if (!ShieldOn) {
				WeaponObject.StartFiring();
			}
		}

		private void DoHoldReleaseAction()
		{
			if (!Singleton<CyborgGameplayManager>.Instance.gameStarted)
				return;

			if (InputHoldToFire) {
				WeaponObject.StopFiring();
			}
		}

		private void CheckForOffScreenProjectiles()
		{
			Vector3 targetVec = transform.position;
			// The plane passes through the indicator parent's position, with its normal pointing
			// toward the player. GetPoint(0f) returns the ray's own origin, so cameraVec keeps
			// that position.
			Vector3 cameraVec = (OSIndicator.manager as OffScreenIndicatorManagerVR).indicatorsParentObj.transform.position;

			cameraVec = new Ray(cameraVec, targetVec - cameraVec).GetPoint(0f);
			var plane = new Plane(Vector3.Normalize(targetVec - cameraVec), cameraVec);
			
			foreach (CyborgEnemyProjectile proj in EnemyProjectilesInRange) {
				var ray = new Ray(targetVec, proj.transform.position - targetVec);
				float dist;
				// Plane.Raycast fails when the ray toward a projectile runs parallel to the plane
				// or points away from it. In that case the projectile's indicator is neither added
				// nor removed.
				if (plane.Raycast(ray, out dist)) {
					var raycastPoint = ray.GetPoint(dist);
					// An intersection farther from the plane's centre than the manager's radius
					// counts as off screen and gets an indicator. Nearer points remove it.
					if (Vector3.Distance(cameraVec, raycastPoint) > (OSIndicator.manager as OffScreenIndicatorManagerVR).radius) {
						OSIndicator.AddIndicator(proj.transform, 0);
					} else {
						OSIndicator.RemoveIndicator(proj.transform);
					}
				}
			}
		}

		private void SwapWeapon()
		{
			// The index cycles 0, 1, 2 and back to 0, matching basic, sonic and heavy.
			currentWeaponValue++;

			if (currentWeaponValue > 2) {
				currentWeaponValue = 0;
			}
			switch (currentWeaponValue) {
				case 2:
					WeaponImage.sprite = RocketWeaponSprite;
					// The heavy icon turns grey when the weapon's RocketActive is false. The other
					// two weapons always show the active colour.
					ChangeWeaponIconColor(WeaponObject.RocketActive);
					WeaponObject.SwitchWeapon(WeaponType.Heavy);
					break;
				case 1:
					WeaponImage.sprite = SonicWeaponSprite;
					WeaponObject.SwitchWeapon(WeaponType.Sonic);
					WeaponImage.color = weaponColor;
					break;
				case 0:
					WeaponImage.sprite = BasicWeaponSprite;
					WeaponObject.SwitchWeapon(WeaponType.Basic);
					WeaponImage.color = weaponColor;
					break;
				default:
					WeaponImage.sprite = BasicWeaponSprite;
					WeaponObject.SwitchWeapon(WeaponType.Basic);
					WeaponImage.color = weaponColor;
					break;
			}
		}
		
		//NOT USED but can be used in the future to "burst fire"
		private IEnumerator BurstFire()
		{
			int currentShot = 0;
			// Fires ShotsPerBurst shots, 0.03 seconds apart on the Chronos timeline, so the gaps
			// follow its time scale. A ShotsPerBurst of 0 fires nothing. The timeline is set in
			// Start, so the burst needs Start to have run first.
			while (currentShot < ShotsPerBurst) {
				WeaponObject.FireWeapon();
				currentShot++;
				yield return timeline.WaitForSeconds(0.03f);
			}
		}

		#endregion

	}
}
