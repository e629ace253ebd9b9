using UnityEngine;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
    /// <summary>
    /// The best scores of a level, among friends.
    /// </summary>
    public class HighScorePanel : MonoBehaviour
    {
        [HideInInspector] public AudioManager CurrentAudioManager;
    }
}
