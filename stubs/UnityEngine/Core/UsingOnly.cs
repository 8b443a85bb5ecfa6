// Stand-in for the engine (UnityEngine.Assertions, .Serialization, .Scripting, .Rendering): one type each, for the scripts' using lines.
using System;

namespace UnityEngine.Assertions {

    public static class Assert { }
}

namespace UnityEngine.Serialization {

    [AttributeUsage( AttributeTargets.Field, AllowMultiple = true )]
    public class FormerlySerializedAsAttribute : Attribute {
        public FormerlySerializedAsAttribute( string oldName ) { }
    }
}

namespace UnityEngine.Scripting {

    public class PreserveAttribute : Attribute { }
}

namespace UnityEngine.Rendering {

    public enum ShadowCastingMode {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}
