/*
 * Weapon kinds, numbered from zero in order: Basic, Sonic, Electric, Heavy.
 */
using UnityEngine;

namespace Cyborg {
    public enum WeaponType {
        Basic = 0,
        Sonic,
        Electric,
        Heavy
    }
}
