using System;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.DataHelpers;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
    /// <summary>
    /// The banner of a timed level run out of time: more time for coins, or giving up.
    /// </summary>
    public class OutOfTimeDialogScript : OutOfMovesDialogScript
    {
        protected override string TitleKey
        {
            get { return "strOutOfTime"; }
        }
    }
}
