/*
 * Shows or hides a set of UIBatComputerButton entries after a delay, making each one flash with
 * its own duration and frequency. On a show, the flash reveals the button first; on a hide, it
 * ends by hiding it. One pending show and one pending hide are tracked separately; a new request
 * of the same kind is ignored until the pending one finishes, or until the object is deactivated
 * and the handles are cleared.
 */
using BelraRex.UI;
using UnityEngine;

public class UIManageButtonSet : MonoBehaviour
{
    public buttonTiming[] buttonSet;

    private Coroutine currentHideDelayProcess;

    private Coroutine currentShowDelayProcess;

    private void Awake()
    {
    }

    private void OnDisable()
    {
        // Deactivating the object ends a pending show or hide, so its handle is cleared for later
        // requests.
        if (!gameObject.activeInHierarchy)
        {
            currentShowDelayProcess = null;
            currentHideDelayProcess = null;
        }
    }

    private System.Collections.IEnumerator toggleButtonSetWithDelay(bool showOrHide, float delayTime)
    {
        // The delay is counted down in scaled time, one frame at a time.
        while (delayTime > 0f)
        {
            delayTime -= 1f * Time.deltaTime;
            yield return null;
        }

        for (var i = 0; i < buttonSet.Length; i++)
            if (buttonSet[i].UIBatComputerButton != null)
            {
                buttonSet[i].UIBatComputerButton.gameObject.SetActive(true);
                // StartFlash ignores the call if that button is already flashing, so a button
                // mid-flash misses this show or hide.
                buttonSet[i].UIBatComputerButton.StartFlash(buttonSet[i].flashDuration,
                buttonSet[i].flashFrequency, showOrHide);
            }

        if (showOrHide)
            currentShowDelayProcess = null;
        else
            currentHideDelayProcess = null;
    }

    public void showButtons(float delay)
    {
        // StartCoroutine cannot run on an inactive or disabled component, so the show request is
        // dropped in that case instead of being queued.
        if (currentShowDelayProcess == null)
            if (enabled && gameObject.activeInHierarchy)
                currentShowDelayProcess = StartCoroutine(toggleButtonSetWithDelay(true, delay));
    }

    public void hideButtons(float delay)
    {
        if (currentHideDelayProcess == null)
            currentHideDelayProcess = StartCoroutine(toggleButtonSetWithDelay(false, delay));
    }

    [System.Serializable]
    public struct buttonTiming
    {
        /// <summary>
        /// Entries without a button are skipped; duration and frequency are passed straight to
        /// StartFlash.
        /// </summary>
        public UIBatComputerButton UIBatComputerButton;

        public float flashDuration;
        public float flashFrequency;
    }
}
