/*
 * A delegate contract for closing the side panel, connecting to Facebook and playing short sound
 * effects, plus the kinds of side panel button.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;


namespace WelleVo.Lorlabex.CoreUI.Scripts.MapUi
{
    /// <summary>
    /// Interface side panel delegate.
    /// </summary>
    public interface ISidePanelDelegate{
        /// <summary>
        /// onStart is optional and is null when the caller omits it.
        /// </summary>
        void CloseSidePanel(Action onStart = null);
		void ConnectToFacebook();
		void PlaySoundEffect (ShortAudioEffectType Effect);
	}

    /// <summary>
    /// Side panel button type.
    /// </summary>
    public enum SidePanelButtonType
    {
        /// <summary>
        /// None is -1, outside the button codes 0 to 2; default(SidePanelButtonType) is
        /// InboxButton, not None.
        /// </summary>
        None = -1,
        InboxButton = 0,
        MapButton = 1,
        SettingsButton = 2
    }
}
