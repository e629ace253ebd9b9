/*
 * Dialog data whose OK and cancel actions both call the inherited Progress, so either answer leads
 * on the same way; ShowDialog does nothing.
 */
using System;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    public class BundleSaleDialogData : GenericDialogData
    {
        /// <summary>
        /// Each read of the property builds a new delegate.
        /// </summary>
        public override Action OnOkAction
        {
            get
            {
                return () =>
                {
                    Progress();
                };
            }
        }

        public override Action OnCancelAction
        {
            get
            {
                return () =>
                {
                    Progress();
                };
            }
        }

        public override void ShowDialog(DialogManager manager)
        {
        }
    }
}
