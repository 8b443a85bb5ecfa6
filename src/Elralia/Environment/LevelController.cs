/*
 * Drives game phases: it turns game start and boss phase goal events into phase numbers,
 * broadcasts each change as a PhaseChangeEvent, and eases the shared phase speed and the scene fog
 * toward per-phase values. changePhase is the single entry point; EvaluatePhaseChange then picks
 * targets that Update and the SetCurrentPhaseSpeed coroutine approach over timeline time. It also
 * starts LevelBuilder and, at phase 4, reports a won game through GameStatusEvent.
 */
using UnityEngine;
using System.Collections;
using Elralia.Player;
using Elralia.Boss;
using System.Collections.Generic;
using Elralia.EventsSystem;
using Chronos;

namespace Elralia.Environment
{
	public class LevelController : MonoBehaviour
	{
		[SerializeField]
		private Timeline timeline;

		public PlayerControl PlayerControl_Ref;

		public BossAI bossAI;
		public GameObject boss;

		public LevelBuilder levelBuilder;

		//set by Player
		[HideInInspector]
		public float elraliaSpeed, elraliaSpeedTarget;
		[HideInInspector]
		public Vector3 elraliaPos;
		[HideInInspector]
		public bool elraliaKnockedBack;

		//Phase Controller
		[HideInInspector]
		public bool phaseChanged = false;

		/// <summary>
		/// A single event instance is reused for every broadcast; only its fields change.
		/// </summary>
		private PhaseChangeEvent phaseChangeEvent;

		[HideInInspector]
		public int phase = 0;

		public float phaseZeroSpeed = 3.0f;
		public float phaseOneSpeed = 2.0f;
		public float phaseTwoSpeed = 2.0f;
		public float phaseThreeSpeed = 1.2f;
		public float phaseFourSpeed = 1.5f;
		public float currentPhaseSpeed = 1.0f;

		//AtmoControl
		public Color phaseZeroFogColor;
		public Color phaseOneFogColor;
		public Color phaseTwoFogColor;
		public Color phaseThreeFogColor;
		public Color phaseFourFogColor;

		public float phaseZeroFogDensity;
		public float phaseOneFogDensity;
		public float phaseTwoFogDensity;
		public float phaseThreeFogDensity;
		public float phaseFourFogDensity;

		private Color currentFogColor;
		private float currentFogDensity;


		//GameState 
		private GameStatusEvent gameStatusEvent;

		void OnEnable()
		{
			EventsJunction.instance.AddListener<BossAIPhaseGoalsEvent>(HandleBossPhaseUpdate);
			EventsJunction.instance.AddListener<PlayerWasHitEvent>(HandlePlayerWasHit);
			EventsJunction.instance.AddListener<GameBeginEvent>(HandleGameBegun);
		}

		void OnDisable()
		{
			EventsJunction.instance.RemoveListener<BossAIPhaseGoalsEvent>(HandleBossPhaseUpdate);
			EventsJunction.instance.RemoveListener<PlayerWasHitEvent>(HandlePlayerWasHit);
			EventsJunction.instance.RemoveListener<GameBeginEvent>(HandleGameBegun);
		}


		void HandleBossPhaseUpdate(BossAIPhaseGoalsEvent ev)
		{
			// Completed boss phase n moves the level to phase n+1; values other than 1 to 3 are
			// ignored.
			if (ev.bossPhaseCompleted == 1)
			{
				PhaseOneCompleted();
			}
			else if (ev.bossPhaseCompleted == 2)
			{
				PhaseTwoCompleted();
			}
			else if (ev.bossPhaseCompleted == 3)
			{
				PhaseThreeCompleted();
			}
		}

		void HandlePlayerWasHit(PlayerWasHitEvent ev)
		{
			Debug.Log(" LevelController  Player Hit: " + ev.hitLayerName);
		}

		void HandleGameBegun(GameBeginEvent ev)
		{
			// Game start enters phase 1 directly, so phase 0 settings apply only from Awake.
			changePhase(1);
		}

		void PhaseZeroCompleted()
		{
			changePhase(1);
		}

		void PhaseOneCompleted()
		{
			changePhase(2);
		}

		void PhaseTwoCompleted()
		{
			changePhase(3);
		}

		void PhaseThreeCompleted()
		{
			changePhase(4);
		}


		void Awake()
		{
			// Gives the player a back-reference to this controller.
			PlayerControl_Ref.AM_LevelControl_Ref = this;

			//init events
			phaseChangeEvent = new PhaseChangeEvent(0, 0.0f);

			gameStatusEvent = new GameStatusEvent(0, false, false, string.Empty);


			// Fog targets hold phase 0 values until the first phase change.
			currentFogColor = phaseZeroFogColor;
			currentFogDensity = phaseZeroFogDensity;
		}

		// Use this for initialization
		void Start()
		{
			if (levelBuilder != null)
			{
				// Called from Start so LevelBuilder's Awake has already chained its preset modules
				// before Init spawns the first new one.
				levelBuilder.Init();
			}
		}

		public void changePhase(int nr)
		{
			phase = nr;
			phaseChangeEvent.currentPhase = phase;
			// The event carries the speed from before EvaluatePhaseChange starts easing toward the
			// new phase's speed.
			phaseChangeEvent.currentPhaseSpeed = currentPhaseSpeed;
			EventsJunction.instance.Raise<PhaseChangeEvent>(phaseChangeEvent);
			EvaluatePhaseChange();
		}

		// Update is called once per frame
		void Update()
		{

			//atmo
			if (Input.GetKeyUp(KeyCode.P))
			{
				// The P key advances one phase; above 4 no branch in EvaluatePhaseChange matches,
				// so the targets stay as they were.
				phase++;
				changePhase(phase);
				print(phase);
			}

			// Each frame closes a deltaTime fraction of the remaining gap, an exponential
			// approach; for example, at 0.02 s per frame two percent of the difference is closed.
			RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, currentFogColor, timeline.deltaTime);
			RenderSettings.fogDensity = Mathf.Lerp(RenderSettings.fogDensity, currentFogDensity, timeline.deltaTime);
			// The camera background follows the current fog colour.
			Camera.main.backgroundColor = RenderSettings.fogColor;
		}

		void EvaluatePhaseChange()
		{
			if (phase == 0)
			{
				StartCoroutine(SetCurrentPhaseSpeed(phaseZeroSpeed));

				currentFogColor = phaseZeroFogColor;
				currentFogDensity = phaseZeroFogDensity;
			}
			if (phase == 1)
			{
				StartCoroutine(SetCurrentPhaseSpeed(phaseOneSpeed));

				currentFogColor = phaseOneFogColor;
				currentFogDensity = phaseOneFogDensity;
			}
			if (phase == 2)
			{
				StartCoroutine(SetCurrentPhaseSpeed(phaseTwoSpeed));

				currentFogColor = phaseTwoFogColor;
				currentFogDensity = phaseTwoFogDensity;
			}
			if (phase == 3)
			{
				StartCoroutine(SetCurrentPhaseSpeed(phaseThreeSpeed));

				currentFogColor = phaseThreeFogColor;
				currentFogDensity = phaseThreeFogDensity;
			}
			if (phase == 4)
			{
				// Phase 4 reports score 100 with gameOver and won set, and leaves the phase speed
				// unchanged.
				SendGameStatusEvent(100, true, true, string.Empty);
				currentFogColor = phaseFourFogColor;
				currentFogDensity = phaseFourFogDensity;
			}
		}


		IEnumerator SetCurrentPhaseSpeed(float newSpeed)
		{
			float elapsed = 0.0f;
			while (elapsed < 2.0f)
			{
				// Each step lerps from the already eased value, with t growing from 0 to 1 over
				// two seconds of timeline time; the final line then snaps exactly to newSpeed.
				currentPhaseSpeed = Mathf.Lerp(currentPhaseSpeed, newSpeed, (elapsed / 2.0f));

				elapsed += timeline.deltaTime;
				yield return null;
			}
			currentPhaseSpeed = newSpeed;

		}


		void SendGameStatusEvent(int _score, bool _gameOver, bool _won, string _msg)
		{
			gameStatusEvent.currentScore = _score;
			gameStatusEvent.gameOver = _gameOver;
			gameStatusEvent.gameWon = _won;
			gameStatusEvent.message = _msg;

			EventsJunction.instance.Raise<GameStatusEvent>(gameStatusEvent);
		}
	}
}
