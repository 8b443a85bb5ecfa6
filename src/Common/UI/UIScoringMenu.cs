/*
 * A scoring menu that, when shown, reads the last SelravexScore, shows the active game's win or
 * fail view and runs a TransitionCube around its Animator's "scoreOn" and "on" flags. The cube's
 * point 1 sets "scoreOn" and plays the score sound. ScoringMenuDone sets "on", and
 * TransitionPoint(1) then reports the transition in finished. When transitioning out becomes
 * allowed, the cube's object is handed to TransitionGameObject and the buttons open, with next
 * enabled only after a win. Hiding drops the cube reference and runs the transition-out steps
 * directly.
 */
using System;
using Common.Game;
using Common.Scripts.Game;
using Common.TransitionEffect;
using Common.UI.EndGame;
using LannoLor.Application;
using LannoLor.Application.Game;
using LannoLor.Application.UI.Scoring;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Common.UI
{
  [RequireComponent(typeof (Animator))]
  public class UIScoringMenu : ScoringMenu
  {
    private static class AnimatorHash
    {
      internal static readonly int On = Animator.StringToHash("on");
      internal static readonly int ScoreOn = Animator.StringToHash("scoreOn");
    }

    private Animator animator;
    private int point;
    private bool win;

    [SerializeField]
    [UsedImplicitly]
    private Button replayButton, homeButton, nextButton;
    [SerializeField]
    [UsedImplicitly]
    private TransitionCube transitionCube;
    [SerializeField]
    [UsedImplicitly]
    private AudioSource scoreAudioSource;
    [SerializeField]
    [UsedImplicitly]
    private WinLooseView[] winLooseViews = new WinLooseView[5];

    protected override bool Showing
    {
      set
      {
        if (Showing == value)
          return;
        base.Showing = value;

        if (value)
        {
          transitionCube.FinishedTransition += TransitionCubeOnFinishedTransition;
        }
        else
        {
          transitionCube.FinishedTransition -= TransitionCubeOnFinishedTransition;
        }
        if (!value)
        {
          // The cube is released before the handler runs with point 0, so TransitionPoint can no
          // longer turn it off.
          transitionCube = null;
          TransitionCubeOnFinishedTransition(0);
          return;
        }
        
        // GameIndex counts from 1; e.g. index 2 selects winLooseViews[1]. An index outside the
        // array (a level without a menu at the countdown) shows no view.
        int index = ApplicationManager.GetActiveLevel<SelravexActiveLevel>().GameIndex - 1;
        SelravexScore hs = ApplicationManager.ScoringManager.GetLastScore<SelravexScore>();
        // A missing score counts as a loss, which also keeps nextButton disabled.
        win = hs != null && hs.Win;
        if (index > -1 && index < winLooseViews.Length)
        {
          var winLooseView = winLooseViews[index];
          winLooseView.gameObject.SetActive(true);
          winLooseView.FailView.SetActive(!win);
          winLooseView.WinView.SetActive(win);
        }
        
        // A cube that is already on sends no new finished-in event, so point 1 is run here
        // instead.
        if (!transitionCube.On)
          transitionCube.On = true;
        else
          TransitionCubeOnFinishedTransition(1);
      }
    }

    protected override bool CanTransitionOut
    {
      set
      {
        if (this.CanTransitionOut == value)
          return;
        base.CanTransitionOut = value;
        if (!value)
          return;
        // Passes the cube on through TransitionGameObject before this menu drops its own reference
        // on hiding.
        TransitionGameObject = transitionCube.gameObject;
        this.ButtonsAllowed = true;

      }
    }

    private bool TransitionOn
    {
      get
      {
        return this.animator.GetBool(AnimatorHash.On);
      }
      set
      {
        this.animator.SetBool(AnimatorHash.On, value);
      }
    }

    private bool TransitionScoreOn
    {
      get
      {
        return this.animator.GetBool(AnimatorHash.ScoreOn);
      }
      set
      {
        this.animator.SetBool(AnimatorHash.ScoreOn, value);
      }
    }

    protected override bool ButtonsAllowed
    {
      set
      {
        base.ButtonsAllowed = value;
        this.replayButton.interactable = value;
        this.homeButton.interactable = value;
        this.nextButton.interactable = value && win;
      }
    }

    protected override void Awake()
    {
      base.Awake();
      // Every slot of winLooseViews must be assigned, since each view is hidden here before any is
      // chosen.
      for (int i = 0; i < winLooseViews.Length; i++)
      {
        winLooseViews[i].gameObject.SetActive(false);

      }
      this.animator = this.GetComponent<Animator>();
      this.ButtonsAllowed = false;
    }

    /// <summary>
    /// Removes the handler if the menu is destroyed while still holding its cube.
    /// </summary>
    private void OnDestroy()
    {
      if (transitionCube != null)
        transitionCube.FinishedTransition -= TransitionCubeOnFinishedTransition;
    }

    private void TransitionCubeOnFinishedTransition(int transitionPoint)
    {
      if (transitionPoint == 1)
      {
        TransitionScoreOn = true;
        if (scoreAudioSource != null)
        {
          scoreAudioSource.Play();
        }
      }
      else
      {
        // Any point other than 1 clears "on" and starts the transition out.
        this.TransitionOn = false;
        this.SendStartedTransitionOut();
      }
    }

    [UsedImplicitly]
    private void ScoringMenuDone()
    {
      this.TransitionOn = true;
    }

    [UsedImplicitly]
    private void TransitionPoint(int eventPoint)
    {
      // C# binds == before ^, so the call is ignored unless "on" matches the point: 1 while on,
      // any other value while off.
      if (this.TransitionOn ^ eventPoint == 1)
        return;

      point = eventPoint;

      if (point == 1)
      {
        this.SendFinishedTransitionIn();
      }
      if (point == 0 && transitionCube != null)
      {
        this.transitionCube.On = false;
      }
    }
  }
}
