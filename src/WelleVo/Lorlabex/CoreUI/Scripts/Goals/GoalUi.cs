/*
 * Drives one goal counter in the goals panel. It tracks how many items are still needed and shows
 * that number either as plain Text or through a NumberDisplayer. Once the count reaches zero it
 * swaps in a completed image. ItemCollected lowers CountLeft and starts a squash animation on the
 * goal image alongside a pulse on the number, and UpdateText refreshes the number at the pulse's
 * peak. _isGamePlays selects which of the two number views UpdateText uses, while ShowGoalUi,
 * HideGoalUi and ResetGoalUi toggle the same objects directly.
 */
using System.Collections;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
using WelleVo.MatchEngine.Libs.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Goals
{
    public class GoalUi : MonoBehaviour
    {
        public NumberDisplayer NumberDisplayerScript;
        public Text NumberText;

        public Image GoalImage;
        public Image CompletedImage;
        public ParticleSystem ExplodeParticle;

        [HideInInspector] public SInt CountLeft;

        private Task _scaleTask;
        private readonly Vector3 _numberDisplayerState1 = Vector3.one * 1.8f;

        private readonly Vector3 _numberDisplayerStateIdle = Vector3.one * 1f;
        private static readonly Vector3 _imageScaleState1 = new Vector3(0.67f, 0.97f, 1f);
        private static readonly Vector3 _imageScaleState2 = new Vector3(0.97f, 0.88f, 1f);
        private static readonly Vector3 _imageScaleStateIdle = Vector3.one * 1f;

        private readonly float duration1 = 0.08f;
        private readonly float duration2 = 0.12f;
        [HideInInspector] public Level CurrentLevel;
        [HideInInspector] public LevelManager CurrentLevelManager;
        private bool fakeCollect;


        public bool _isGamePlays;

        /// <summary>
        /// Read by UpdateText: for an Ice goal with a positive count, it re-activates the displayer
        /// and hides the completed image.
        /// </summary>
        private WelleVo.Lorlabex.Core.CollectGoal collectGoal = WelleVo.Lorlabex.Core.CollectGoal.None;

        public WelleVo.Lorlabex.Core.CollectGoal CollectGoal
        {
            get { return this.collectGoal; }
            set { this.collectGoal = value; }
        }

        private WelleVo.Lorlabex.Core.ToyGoal toyGoal = WelleVo.Lorlabex.Core.ToyGoal.None;

        public WelleVo.Lorlabex.Core.ToyGoal ToyGoal
        {
            get { return this.toyGoal; }
            set { this.toyGoal = value; }
        }

        /// <summary>
        /// The guard is checked before subtracting, so a count of 0 still drops once more (0 to
        /// -1), and later calls do nothing. With CountLeft 3 and count 1, the animation receives 2.
        /// When the object is inactive, the value still drops but no animation or text update runs.
        /// </summary>
        public void ItemCollected(int count = 1)
        {
            if (CountLeft >= 0)
            {
                CountLeft -= count;
                if (gameObject.activeSelf)
                {
                    StartCoroutine(ItemCollectedAnimation(CountLeft));
                    ExplodeParticle.Play();
                }
            }
        }

        public void UpdateText(int count)
        {
            // A count of zero or below hides the number view, clears the text and shows the
            // completed image at its sprite's native size.
            if (count <= 0)
            {
                NumberDisplayerScript.gameObject.SetActive(false);
                NumberText.text = string.Empty;

                CompletedImage.enabled = true;
                CompletedImage.SetNativeSize();
            }
            else
            {
                if (collectGoal == WelleVo.Lorlabex.Core.CollectGoal.Ice)
                {
                    if (!NumberDisplayerScript.gameObject.activeSelf) NumberDisplayerScript.gameObject.SetActive(true);

                    if (CompletedImage.enabled) CompletedImage.enabled = false;
                }

                // In gameplay mode the plain Text carries the number and the displayer is hidden.
                // Otherwise the displayer renders it in the default color and the Text object is
                // hidden.
                if (_isGamePlays)
                {
                    NumberText.text = count.ToString();
                    NumberDisplayerScript.gameObject.SetActive(false);
                }
                else
                {
                    NumberText.gameObject.SetActive(false);
                    NumberDisplayerScript.UpdateText(count.ToString(), CharColor.defaultColor);
                }

                // Counts of two or more digits sit further left and higher: 12 uses (30.5, -47)
                // and 9 uses (43, -50).
                if (_isGamePlays)
                {
                    if (count >= 10)
                        NumberDisplayerScript.gameObject.transform.localPosition = new Vector3(30.5f, -47f, 0f);
                    else
                        NumberDisplayerScript.gameObject.transform.localPosition = new Vector3(43f, -50f, 0f);
                }
            }
        }

        public void ResetGoalUi()
        {
            if (CompletedImage) CompletedImage.enabled = false;

            NumberDisplayerScript.gameObject.SetActive(true);
        }

        public void HideGoalUi()
        {
            GoalImage.gameObject.SetActive(false);
            NumberText.gameObject.SetActive(false);
            NumberDisplayerScript.gameObject.SetActive(false);
        }

        /// <summary>
        /// Exactly one of the two number views is active afterwards: true shows the Text and false
        /// shows the displayer.
        /// </summary>
        public void ShowGoalUi(bool text)
        {
            GoalImage.gameObject.SetActive(true);
            NumberDisplayerScript.gameObject.SetActive(!text);
            NumberText.gameObject.SetActive(text);
        }

        /// <summary>
        /// The text pulse starts in parallel. The image then passes through three scales of 0.08 s
        /// each (a narrow squash, a wide squash and back to 1), for 0.24 s in total.
        /// </summary>
        private IEnumerator ItemCollectedAnimation(int count)
        {
            StartCoroutine(ItemCollectedTextAnimation(count));
            StartCoroutine(Auto.ScaleTo(GoalImage.transform, _imageScaleState1, duration1));
            yield return new WaitForSeconds(duration1);
            StartCoroutine(Auto.ScaleTo(GoalImage.transform, _imageScaleState2, duration1));
            yield return new WaitForSeconds(duration1);
            StartCoroutine(Auto.ScaleTo(GoalImage.transform, _imageScaleStateIdle, duration1));
            yield return new WaitForSeconds(duration1);
        }

        /// <summary>
        /// Scales the displayer up to 1.8 over 0.12 s, swaps in the new number at that peak, then
        /// scales back to 1 over another 0.12 s. Both animations therefore end together after 0.24
        /// s.
        /// </summary>
        private IEnumerator ItemCollectedTextAnimation(int count)
        {
            StartCoroutine(Auto.ScaleTo(NumberDisplayerScript.gameObject.transform, _numberDisplayerState1, duration2));
            yield return new WaitForSeconds(duration2);
            UpdateText(count);
            StartCoroutine(Auto.ScaleTo(NumberDisplayerScript.gameObject.transform, _numberDisplayerStateIdle,
                duration2));
            yield return new WaitForSeconds(duration2);
        }
    }
}
