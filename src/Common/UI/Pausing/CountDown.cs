/*
 * A loading menu that, each time it is shown, binds its preference toggles, shows the active
 * game's menu and runs a TransitionCube around its Animator's "on" flag. Showing subscribes to the
 * cube's FinishedTransition and turns the cube on; point 1 sets "on", and TransitionPoint(1) then
 * reports the transition in finished. Once transitioning out is allowed, the buttons open.
 * PressedPlay clears "on", TransitionPoint(0) turns the cube off, and the cube's next event
 * triggers the countdown and starts the transition out. Without a game menu, or when going home,
 * the player's step is skipped.
 */
using System;
using Common.Game;
using Common.TransitionEffect;
using Common.UI.Loading;
using LannoLor.Application;
using LannoLor.Application.Game;
using LannoLor.Application.UI.Loading;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Common.UI.Pausing
{
  [RequireComponent(typeof (Animator))]
  public class CountDown : LoadingMenu
  {
    private static class AnimatorHash
    {
      internal static readonly int On = Animator.StringToHash("on");
      internal static readonly int ShowCountDown = Animator.StringToHash("showCountDown");
    }

    protected override bool Showing
    {
      set
      {
        if (Showing == value)
          return;
        base.Showing = value;
        if (value)
        {
          // Without a TransitionGameObject the current cube is kept.
          if (TransitionGameObject != null)
          {
            TransitionCube = TransitionGameObject.GetComponent<TransitionCube>();
          }
          TransitionCube.FinishedTransition += TransitionCubeOnFinishedTransition;
        }
        else
        {
          TransitionCube.FinishedTransition -= TransitionCubeOnFinishedTransition;
        }

        if (!value) return;

        for (int i = 0; i < playerPrefToggles.Length; i++)
        {
          playerPrefToggles[i].ApplicationManager = ApplicationManager;
        }

        // GameIndex counts from 1, so index 3 selects gameMenus[2]; an index of 0, or one past the
        // array, leaves hasMenu false.
        var gameId = ApplicationManager.GetActiveLevel<SelravexActiveLevel>().GameIndex - 1;
        hasMenu = gameId > -1 && gameId < gameMenus.Length;
        // The menu is kept between loads, so an earlier game's menu is hidden first.
        for (int i = 0; i < gameMenus.Length; i++)
          gameMenus[i].SetActive(false);
        if (hasMenu)
        {
          gameMenus[gameId].SetActive(true);
        }
        // An already-on cube fires no new finished-in event, so point 1 is handled directly.
        if (!TransitionCube.On)
          TransitionCube.On = true;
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
        // The base flag is true only with a menu and when not going home; otherwise the cube is
        // switched off below without waiting for the player.
        base.CanTransitionOut = value && !this.GoingHome && this.hasMenu;
        if (!value)
          return;
        if (!this.GoingHome)
          this.ButtonsAllowed = true;
        if (!this.hasMenu || this.GoingHome)
          TransitionCube.On = false;
      }
    }
    
    public TransitionCube TransitionCube
    {
      get
      {
        return transitionCube;
      }
      set
      {
        transitionCube = value;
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
        if (!hasMenu) return;
        animator.SetBool(AnimatorHash.On, value);
      }
    }

    protected override bool ButtonsAllowed
    {
      set
      {
        base.ButtonsAllowed = value;
        goButton.interactable = value && hasMenu;
        homeButton.interactable = value && hasMenu;
      }
    }

    [UsedImplicitly]
    public void PressedPlay()
    {
      // Ignored unless the base reports it is waiting to transition out. With "on" cleared, a
      // later TransitionPoint(0) is accepted.
      if (!WaitingToStartTransitionOut)
        return;
      this.ButtonsAllowed = false;
      this.TransitionOn = false;
    }

    [UsedImplicitly]
    public override void Home()
    {
      if (!WaitingToStartTransitionOut)
        return;
      base.Home();
    }

    private Animator animator;
    private int point;
    private bool hasMenu;
    [SerializeField]
    [UsedImplicitly]
    private PlayerPrefToggle[] playerPrefToggles;
    [SerializeField]
    [UsedImplicitly]
    private UnityEngine.GameObject[] gameMenus = new GameObject[5];

    [SerializeField]
    [UsedImplicitly]
    private Button goButton, homeButton;
    [SerializeField]
    [UsedImplicitly]
    private TransitionCube transitionCube;
    protected override void Awake()
    {
      base.Awake();
      for (int i = 0; i < gameMenus.Length; i++)
      {
        gameMenus[i].SetActive(false);

      }
      this.animator = this.GetComponent<Animator>();
      this.ButtonsAllowed = false;
    }

    protected override void OnFinishedGoingHome()
    {
      this.TransitionOn = false;
    }

    private void TransitionCubeOnFinishedTransition(int transitionPoint)
    {
      // Point 1 sets "on"; without a menu, or when going home, the transition in is reported here
      // at once.
      if (transitionPoint == 1)
      {
        this.TransitionOn = true;
        if (!this.hasMenu || this.GoingHome)
          this.SendFinishedTransitionIn();
        
      }
      else 
      {
        // The countdown animation plays only with a menu and when not going home; in the other
        // cases Go ends the menu immediately.
        if (this.hasMenu && !this.GoingHome)
          this.animator.SetTrigger(AnimatorHash.ShowCountDown);
        this.TransitionOn = false;
        this.SendStartedTransitionOut();
        if (!this.hasMenu || this.GoingHome)
          this.Go();
      }
    }

    [UsedImplicitly]
    private void TransitionPoint(int eventPoint)
    {
      // C# binds == before ^, so this returns unless "on" matches the point: 1 is accepted only
      // while on, any other value only while off.
      if (this.TransitionOn ^ eventPoint == 1)
        return;

      point = eventPoint;

      if (point == 1)
      {
        this.SendFinishedTransitionIn();
      }
      if (point == 0)
      {
        this.TransitionCube.On = false;
      }
    }
    [UsedImplicitly]
    private void Go()
    {
      // Clearing TransitionGameObject makes the next Showing keep the current cube.
      TransitionGameObject = null;
      Showing = false;
      SendFinishedTransitionOut();
      
    }
  }
}
