/*
 * Activity kinds with explicit values 0 to 7; none is 0, so default(ActivitiesTypes) is none.
 */
using WelleVo.Lorlabex.CoreUI.Scripts;
using UnityEngine;

namespace WelleVo.Lorlabex.Core.Helpers
{
    public enum ActivitiesTypes
    {
        none = 0,
        rechargeAct = 1,
        taskAct = 2,
        passAct = 3,
        loginAct = 4,
        jumpAct = 5,
        inviteAct =6,
        freePowerAct = 7
    }
   
}
