using System;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
    /// <summary>
    /// One dialog of a chain shown one after another: ShowDialog opens it, its actions run when
    /// it is answered, and Progress hands on to whatever comes next.
    /// </summary>
    public abstract class GenericDialogData
    {
        /// <summary>
        /// Run when the dialog has been answered, to show the next one.
        /// </summary>
        public Action OnProgress;

        public abstract Action OnOkAction { get; }

        public abstract Action OnCancelAction { get; }

        public abstract void ShowDialog(DialogManager manager);

        protected void Progress()
        {
            if (OnProgress != null)
            {
                OnProgress();
            }
        }
    }
}
