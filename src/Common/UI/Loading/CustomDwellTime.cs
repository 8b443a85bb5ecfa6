/*
 * Gives the reticle system a per-object dwell time, set in the Inspector, through
 * ICustomDwellTime.
 */
using LannoLor.Application.Input.ReticleSystem;
using UnityEngine;

namespace Common.UI.Loading
{
  public class CustomDwellTime : MonoBehaviour, ICustomDwellTime
  {
    public float customDwellTime;

    float ICustomDwellTime.CustomDwellTime
    {
      get { return this.customDwellTime; }
    }
  }
}
