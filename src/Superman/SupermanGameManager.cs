/*
 * Declares a GameManager in the Superman namespace that adds nothing to its base class.
 */
using UnityEngine;
using LannoLor.Application.Game;

namespace Superman
{
    public class SupermanGameManager : GameManager 
    {

    }
}
