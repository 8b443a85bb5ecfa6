/*
 * Moves the launcher UI from its startup state to the home screen. It hides the startup button
 * set, shows the home button set and deactivates screenSaveGameObject and
 * gazeLoginPanelGameObject. All four references come from the inspector.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace BelraRex.UI
{
    public sealed class LoginController : MonoBehaviour
    {
        [SerializeField, UsedImplicitly]
        private UIManageButtonSet startupScreenButtonSet;
        [SerializeField, UsedImplicitly]
        private UIManageButtonSet homeScreenButtonSet;
        [SerializeField, UsedImplicitly]
        private GameObject screenSaveGameObject;
        [SerializeField, UsedImplicitly]
        private GameObject gazeLoginPanelGameObject;

        /// <summary>
        /// BelraRexManager calls this when a login was recorded before the scene loaded.
        /// </summary>
        public void ShowHomeScreen()
        {
            startupScreenButtonSet.hideButtons(0f);
            homeScreenButtonSet.showButtons(0f);
            screenSaveGameObject.SetActive(false);
            gazeLoginPanelGameObject.SetActive(false);
        }

        private void Awake()
        {
        }
    }
}
