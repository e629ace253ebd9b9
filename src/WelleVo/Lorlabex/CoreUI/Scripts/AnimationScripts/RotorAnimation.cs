/*
 * Shifts the sorting order of a rotor's sprites by a base layer.
 */
using UnityEngine;
using WelleVo.Lorlabex.Core.SimpleTypes;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
    public class RotorAnimation : MonoBehaviour
    {
        public SpriteRenderer[] rotorSprites;


        public void SetOrderLayers(int baseLayer)
        {
            if (rotorSprites != null)
            {
                for (int i = 0; i < rotorSprites.Length; i++)
                {
                    SpriteRenderer sr = rotorSprites[i];

                    if (sr)
                    {
                        // This adds to the current order rather than setting it, so a second call
                        // adds the offset again. Null entries are skipped.
                        sr.sortingOrder = sr.sortingOrder + baseLayer;
                    }
                }
            }
        }


    }
}
