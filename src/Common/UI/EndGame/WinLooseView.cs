/*
 * Holds one game's win and fail objects and hands them out read-only; UIScoringMenu activates one
 * of them according to the last result.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Common.UI.EndGame
{
  public class WinLooseView : MonoBehaviour
  {
    [SerializeField]
    [UsedImplicitly]
    private GameObject winView;
    [SerializeField]
    [UsedImplicitly]
    private GameObject failView;

    private void Awake()
    {
    }

    public GameObject WinView
    {
      get { return winView; }
    }

    public GameObject FailView
    {
      get { return failView; }
    }
  }
}
