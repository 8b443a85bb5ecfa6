using Common;
using Common.Scripts.Audio;
using System.Collections.Generic;
using UnityEngine;

namespace Cyborg
{
    /*
     * CyborgMuzzleChange.cs
     * 
     * DESCRIPTION: A very basic singleton that allows us to change what the player's weapon shoots
     */
    public class CyborgMuzzleChange : Singleton<CyborgMuzzleChange>
    {

        public List<MeshRenderer> weaponParts;
       
        public List<Material> muzzleMaterials;


        public void SwitchMuzzle(WeaponType wType)
        {
            // Weapon types outside the material list are ignored, so the weapon keeps its current
            // look.
            if ((int)wType >= 0 && (int)wType < muzzleMaterials.Count)
            {
                //hacky, but for a simple muzzle material swap, will do
                //loop the entire weapon model, change its material to
                //the selected weapon materials

                foreach (var part in weaponParts)
                {
                    // Setting material on a renderer gives that part its own material instance
                    // instead of changing the shared one.
                    part.material = muzzleMaterials[(int)wType];
                }
            }
        }
    }
}
