// Stand-in for the engine (UnityEngine): a colour gradient, only held and handed on by the project's scripts.
using System;

namespace UnityEngine {

    [Serializable]
    public class Gradient {
    }
}
