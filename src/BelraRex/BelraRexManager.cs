/*
 * Scene manager for the launcher that starts other games by numeric ID through
 * ApplicationManager.LoadGame. When the level initializes, it shows the home screen if HasLoggedIn
 * was called earlier. Both flags are static, so they survive scene reloads for the whole process.
 */
using BelraRex.UI;
using LannoLor.Application.Game;
using JetBrains.Annotations;
using UnityEngine;

namespace BelraRex
{
    /// <summary>
    /// Guarantees the LoginController that InitializeLevelElements fetches with GetComponent.
    /// </summary>
    [RequireComponent(typeof (LoginController))]
    public class BelraRexManager : GameManager
    {
        private static bool loggedIn = false;

        private static bool initialBoot = false;

        private LoginController loginController;

        [UsedImplicitly]
        public void HasLoggedIn()
        {
            loggedIn = true;
        }

        public void LoadElralia()
        {
            ApplicationManager.LoadGame(3, 0);
        }

        public void LoadLormeren()
        {
            ApplicationManager.LoadGame(2, 0);
        }

        public void LoadCyborg()
        {
            ApplicationManager.LoadGame(1, 0);
        }

        public void LoadFlash()
        {
            ApplicationManager.LoadGame(4, 0);
        }

        public void LoadPelveTor()
        {
            ApplicationManager.LoadGame(5, 0);
        }

        protected override void InitializeLevelElements()
        {
            base.InitializeLevelElements();
            loginController = GetComponent<LoginController>();
            // A login recorded in an earlier visit to this scene skips straight to the home
            // screen.
            if (loggedIn)
            {
                loginController.ShowHomeScreen();
            }
            // Because the flag is static, this block runs only on the first initialization per
            // process.
            if (!initialBoot)
            {
                initialBoot = true;

                ApplicationManager.PlayerPrefsManager.GetPreference<bool>("Belrarex.BootUp", true);
            }
        }
    }
}
