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
    /// The banner of a move bomb about to go off: more moves for coins, an ad, or giving up.
    /// </summary>
    public class OutOfBombCountDialogScript : OutOfMovesDialogScript
    {
        protected override string TitleKey
        {
            get { return "strOutOfBombs"; }
        }
    }
}
