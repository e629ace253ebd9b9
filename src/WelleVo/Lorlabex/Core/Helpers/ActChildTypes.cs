/*
 * Activity sub-kinds; implicit values run from hisFristRecharge as 0 to collect as 4.
 */
using UnityEngine;

namespace WelleVo.Lorlabex.Core.Helpers
{
    public enum ActChildTypes
    {
        hisFristRecharge,
        totalRecharge,
        actFristRecharge,
        singleRecharge,
        collect
    }

  
}
