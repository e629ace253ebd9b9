/*
 * Holds the data for the nickname dialog. OK and cancel both call Progress, and showing the dialog
 * hands the OK action to DialogManager.ShowNickName.
 */
using System;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    public class NickNameDialogData : GenericDialogData
    {
        /// <summary>
        /// Each get returns a new delegate; OK and cancel behave identically.
        /// </summary>
        public override System.Action OnOkAction
        {
            get
            {
                return () =>
                {
                    Progress();

                };
            }
        }

        public override System.Action OnCancelAction
        {
            get
            {
                return () =>
                {
                    Progress();

                };
            }
        }


        /// <summary>
        /// Only the OK action is passed on; null and true go to ShowNickName unchanged.
        /// </summary>
        public override void ShowDialog(DialogManager manager)
        {
            var messageLabel = TranslationHelper.Instance.GetTextValue("tip_dialog_0");
            manager.ShowNickName(this.OnOkAction, null,true);

        }
    }
}
