using System;
using UnityEngine;
using UnityEngine.UI;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Base of every dialog. The dialog manager hands it the actions to run and its own hide
    /// method as CloseMethod; the confirm button runs the OK actions and the close button the
    /// cancel actions, each after the dialog has closed. A dialog closes once, however often its
    /// buttons are pressed.
    /// </summary>
    public class DialogScript : MonoBehaviour
    {
        public Canvas DialogCanvas;
        public GameObject ParentGO;
        public Button ConfirmButton;
        public Button CloseButton;
        public Button BalanceButton;

        [HideInInspector] public AudioManager CurrentAudioManager;
        [HideInInspector] public DialogManager CurrentDialogManager;

        public event Action<GameObject, Action, Action> CloseMethod;
        public event Action OnOkButtonClickedEvents;
        public event Action OnCancelButtonClickedEvents;
        public event Action OnBalanceButtonClickedEvents;

        private bool _closed;
        private bool _wired;

        private void OnEnable()
        {
            if (!_wired)
            {
                _wired = true;
                Wire();
            }
        }

        /// <summary>
        /// Hooks the buttons to their handlers, once, when the dialog first shows.
        /// </summary>
        protected virtual void Wire()
        {
            ConfirmButton.onClick.AddListener(OkClicked);
            CloseButton.onClick.AddListener(CancelClicked);
            BalanceButton.onClick.AddListener(BalanceClicked);
        }

        public virtual void OkClicked()
        {
            PlayClick();
            CloseAndExecute(OnOkButtonClickedEvents);
        }

        public virtual void CancelClicked()
        {
            PlayClick();
            CloseAndExecute(OnCancelButtonClickedEvents);
        }

        public void BalanceClicked()
        {
            PlayClick();
            if (OnBalanceButtonClickedEvents != null)
            {
                OnBalanceButtonClickedEvents();
            }
        }

        /// <summary>
        /// Closes the dialog through CloseMethod and runs the action once it is hidden. Without a
        /// CloseMethod the action runs at once and the dialog is destroyed.
        /// </summary>
        public void CloseAndExecute(Action action)
        {
            if (_closed)
            {
                return;
            }
            _closed = true;
            if (CloseMethod != null)
            {
                CloseMethod(gameObject, action, null);
                return;
            }
            if (action != null)
            {
                action();
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// Draws the dialog for the camera and adds the OK and cancel actions handed in.
        /// </summary>
        protected void Arrange(Camera dialogCamera, Action onOkClicked, Action onCancelClicked)
        {
            if (dialogCamera != null)
            {
                DialogCanvas.worldCamera = dialogCamera;
            }
            OnOkButtonClickedEvents += onOkClicked;
            OnCancelButtonClickedEvents += onCancelClicked;
        }

        /// <summary>
        /// Runs just before the dialog is destroyed.
        /// </summary>
        public virtual void ExecuteBeforeDestory()
        {
        }

        public void DialogDisable()
        {
            gameObject.SetActive(false);
        }

        public void DialogEnable()
        {
            gameObject.SetActive(true);
        }

        protected void PlayClick()
        {
            if (CurrentAudioManager != null)
            {
                CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.ButtonClickClip);
            }
        }
    }
}
