/*
 * Unity component with no behaviour of its own; it only exposes one public FeedbackAnimation
 * reference for other code to read or set.
 */
using LitJson;
using WelleVo.Lorlabex;
using UnityEngine;
namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    public class BoardCenter : MonoBehaviour
    {
        public FeedbackAnimation CurrentFeedBackAnimation;
    }
}
