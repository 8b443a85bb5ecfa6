/*
 * Runs the end-of-game score panel: it counts a displayed score up from 0 toward the last
 * SelravexScore's EfficiencyValue and shows the active game's logo sprite. Awake finds the
 * ApplicationManager and clears the animator's "scoreSet" flag. Start, which Unity runs after
 * every Awake, then reads the score and picks the sprite. While "scoreSet" stays false, Update
 * redraws the number and its colour from lerpTime. ScoreAnimFinished sets the flag, which ends
 * that redraw and shows the exact score.
 */
using Common.Game;
using Common.Scripts.Game;
using LannoLor.Application;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Common.UI.EndGame
{
  public class SetupScoreScreen : MonoBehaviour
  {
    [SerializeField]
    [UsedImplicitly]
    private int finalScore = 100;
    [SerializeField]
    [UsedImplicitly]
    private Text scoreText;
    [SerializeField]
    [UsedImplicitly]
    private Animator animator;
    [SerializeField]
    [UsedImplicitly]
    private GameObject logoObject;
    [SerializeField]
    [UsedImplicitly]
    private Sprite flashLogo;
    [SerializeField]
    [UsedImplicitly]
    private Sprite wwLogo;
    [SerializeField]
    [UsedImplicitly]
    private Sprite cyborgLogo;
    [SerializeField]
    [UsedImplicitly]
    private Sprite lormerenLogo;
    [SerializeField]
    [UsedImplicitly]
    private Sprite elraliaLogo;
    [SerializeField]
    [UsedImplicitly]
    private Sprite belrarexLogo;
    /// <summary>
    /// Progress of the count-up, read every frame by Update; Mathf.Lerp and Color.Lerp clamp it to
    /// 0..1.
    /// </summary>
    [SerializeField]
    [UsedImplicitly]
    private float lerpTime;
    [SerializeField]
    [UsedImplicitly]
    private Color startColor = new Color(1,0,0,0);
    [SerializeField]
    [UsedImplicitly]
    private Color endColor = new Color(0,1,0,1);
    private Image logoImage;
    private ApplicationManager applicationManager;
    /// <summary>
    /// Invoked by name. After it runs, Update stops overwriting the text, so the final number
    /// stays.
    /// </summary>
    [UsedImplicitly]
    public void ScoreAnimFinished()
    {
      animator.SetBool("scoreSet", true);
      scoreText.text = finalScore.ToString();
    }

    private void Awake()
    {
      applicationManager = FindObjectOfType<ApplicationManager>();
      animator.SetBool("scoreSet", false);
    }

    private void Start()
    {
      logoImage = logoObject.GetComponent<Image>();
      finalScore = applicationManager.ScoringManager.GetLastScore<SelravexScore>().EfficiencyValue;
      GetGameInfo();
    }

    private void Update()
    {
      if (!animator.GetBool("scoreSet"))
      {
        // E.g. finalScore 80 and lerpTime 0.25 give 20, which is floored before display.
        float scoreInt = Mathf.Lerp(0,finalScore, lerpTime);
        scoreText.color = Color.Lerp(startColor, endColor, lerpTime);
        scoreText.text = Mathf.FloorToInt(scoreInt).ToString();
      }
    }
    
    private void GetGameInfo()
    {
      var gameDetails = applicationManager.GetActiveLevel<SelravexActiveLevel>().Game;
      switch (gameDetails)
      {
        case SelravexGame.ElraLia:
          logoImage.sprite = elraliaLogo;
          break;
        case SelravexGame.Lormeren:
          logoImage.sprite = lormerenLogo;
          break;
        case SelravexGame.Cyborg:
          logoImage.sprite = cyborgLogo;
          break;
        case SelravexGame.Flash:
          logoImage.sprite = flashLogo;
          break;
        case SelravexGame.PelveTor:
          logoImage.sprite = wwLogo;
          break;
        case SelravexGame.BelraRex:
          logoImage.sprite = belrarexLogo;
          break;
        // Any unlisted game shares the Lormeren sprite.
        default:
          logoImage.sprite = lormerenLogo;
          break;
      }
    }
  }
}
