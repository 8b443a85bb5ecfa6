using System.Collections;
using LannoLor.Application.Game;
using LannoLor.Application.Game.Scoring;
using LannoLor.Application.PlayerPrefs;
using LannoLor.Application.Time;
using LannoLor.Application.UI.Loading;
using LannoLor.Application.UI.Scoring;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LannoLor.Application {

    /// <summary>
    /// The kept root of the application: it holds the preference, time and scoring parts, knows
    /// the active level, and loads levels behind the loading menu.
    /// A game's scene number is its game index; the hub is 0.
    /// </summary>
    public class ApplicationManager : MonoBehaviour {

        #region Private Fields

        private PlayerPrefsManager playerPrefsManager;
        private TimeManager timeManager;
        private ScoringManager scoringManager;

        private int gameIndex;
        private int levelIndex;
        private ActiveLevel activeLevel;

        /// <summary>
        /// The loading menu of the load in progress; null when no load runs through a menu.
        /// </summary>
        private LoadingMenu loadingMenu;

        /// <summary>
        /// The game manager of the loaded level.
        /// </summary>
        private GameManager gameManager;

        #endregion

        #region Properties

        // The parts are made on first use, so they work from other objects' Awake whatever the
        // order.

        public PlayerPrefsManager PlayerPrefsManager {
            get {
                if ( playerPrefsManager == null ) {
                    playerPrefsManager = new PlayerPrefsManager();
                }
                return playerPrefsManager;
            }
        }

        public TimeManager TimeManager {
            get {
                if ( timeManager == null ) {
                    timeManager = new TimeManager();
                }
                return timeManager;
            }
        }

        public ScoringManager ScoringManager {
            get {
                if ( scoringManager == null ) {
                    scoringManager = new ScoringManager();
                }
                return scoringManager;
            }
        }

        internal int GameIndex {
            get { return gameIndex; }
        }

        internal int LevelIndex {
            get { return levelIndex; }
        }

        #endregion

        #region Unity Messages

        private void Awake () {
            DontDestroyOnLoad( gameObject );
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnDestroy () {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The level loaded or being loaded; after a level ends it still describes that level.
        /// </summary>
        public T GetActiveLevel<T> () where T : ActiveLevel, new() {
            var level = activeLevel as T;
            if ( level == null ) {
                level = new T { GameIndex = gameIndex, LevelIndex = levelIndex };
                activeLevel = level;
            }
            return level;
        }

        /// <summary>
        /// Records the level as active, then shows the loading menu; the scene is loaded once the
        /// menu covers the view. Ignored while another load is running.
        /// </summary>
        public void LoadGame ( int gameIndex, int levelIndex ) {
            if ( loadingMenu != null ) return;
            SetActiveLevel( gameIndex, levelIndex );
            loadingMenu = FindObjectOfType<LoadingMenu>();
            loadingMenu.Show();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// The loading menu covers the view: the active level's scene is loaded.
        /// </summary>
        internal void LoadActiveScene () {
            SceneManager.LoadScene( gameIndex );
        }

        /// <summary>
        /// The loading menu goes home: the hub becomes the active level and is loaded.
        /// </summary>
        internal void LoadHome () {
            SetActiveLevel( 0, 0 );
            LoadActiveScene();
        }

        internal void StartCountDown () {
            if ( gameManager != null ) {
                gameManager.StartCountDown();
            }
        }

        /// <summary>
        /// The loading menu has gone: the load is over and play starts.
        /// </summary>
        internal void StartLevel () {
            loadingMenu = null;
            if ( gameManager != null ) {
                gameManager.StartLevel();
            }
        }

        internal void ShowScoringMenu () {
            FindObjectOfType<ScoringMenu>().Show();
        }

        #endregion

        #region Private Methods

        private void SetActiveLevel ( int gameIndex, int levelIndex ) {
            this.gameIndex = gameIndex;
            this.levelIndex = levelIndex;
            activeLevel = null;
        }

        private void OnSceneLoaded ( Scene scene, LoadSceneMode mode ) {
            // A scene loaded without LoadGame becomes the active level itself.
            if ( scene.buildIndex != gameIndex ) {
                SetActiveLevel( scene.buildIndex, 0 );
            }
            StartCoroutine( InitializeLevel() );
        }

        /// <summary>
        /// Waits a frame, so the scene's objects exist and have started, then sets the level up.
        /// Behind a loading menu the menu takes over; a scene loaded directly starts at once.
        /// </summary>
        private IEnumerator InitializeLevel () {
            yield return null;
            gameManager = FindObjectOfType<GameManager>();
            if ( gameManager != null ) {
                gameManager.InitializeLevel();
            }
            if ( loadingMenu != null ) {
                loadingMenu.LevelLoaded();
            } else {
                StartCountDown();
                StartLevel();
            }
        }

        #endregion
    }
}
