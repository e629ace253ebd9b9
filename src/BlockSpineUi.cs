/*
 * Shows a block's colour-specific Spine animation in place of its sprites. Each colour's
 * SkeletonAnimation is spawned on demand from the SpinePrefabs singleton and kept in its own
 * field, and ResetSpines recycles them all. PlayRandomSkeletonAnimation starts a coroutine that
 * plays each name in a list once, in random order, while the block and emoticon sprites are
 * hidden. After the final clip, StopSkeletonAnimation recycles the active spine and shows the
 * block sprite again. RandomSkeletonAnimationComplete is set when the list is used up, so callers
 * can poll it.
 */
using System.Collections;
using System.Collections.Generic;
using Spine;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using UnityEngine.UI;
using Spine.Unity;
using UnityEngine;
using Object = UnityEngine.Object;

public class BlockSpineUi : MonoBehaviour
{
    [HideInInspector]
    public BlockUi CurrentBlockUi;

    /// <summary>
    /// Set to true once PlayRandomAnimation has used up its list; nothing here sets it back to
    /// false.
    /// </summary>
    public bool RandomSkeletonAnimationComplete;

    private SkeletonAnimation _yellowSkeletonAnimation;

    private SkeletonAnimation _redSkeletonAnimation;

    private SkeletonAnimation _blueSkeletonAnimation;

    private SkeletonAnimation _greenSkeletonAnimation;

    private SkeletonAnimation _purpleSkeletonAnimation;

    private SkeletonAnimation _orangeSkeletonAnimation;

    private SpinePrefabs CurrentSpinePrefabs
    {
        get { return SpinePrefabs.Instance; }
    }


    /// <summary>
    /// The getter returns the first live spine in the fixed order blue, red, green, orange, purple,
    /// yellow, using Unity's object truth test. The setter walks the same order and overwrites only
    /// the first field already set, so assigning null clears exactly the spine the getter returned,
    /// and assigning when no spine is set does nothing.
    /// </summary>
    public SkeletonAnimation BlockSkeletonAnimation
    {
        get
        {
            if (_blueSkeletonAnimation)
            {
                return _blueSkeletonAnimation;
            }
            if (_redSkeletonAnimation)
            {
                return _redSkeletonAnimation;
            }
            if (_greenSkeletonAnimation)
            {
                return _greenSkeletonAnimation;
            }
            if (_orangeSkeletonAnimation)
            {
                return _orangeSkeletonAnimation;
            }
            if (_purpleSkeletonAnimation)
            {
                return _purpleSkeletonAnimation;
            }
            if (_yellowSkeletonAnimation)
            {
                return _yellowSkeletonAnimation;
            }
            return null;
        }
        private set
        {
            if (_blueSkeletonAnimation)
            {
                _blueSkeletonAnimation = value;
            }
            else if (_redSkeletonAnimation)
            {
                _redSkeletonAnimation = value;
            }
            else if (_greenSkeletonAnimation)
            {
                _greenSkeletonAnimation = value;
            }
            else if (_orangeSkeletonAnimation)
            {
                _orangeSkeletonAnimation = value;
            }
            else if (_purpleSkeletonAnimation)
            {
                _purpleSkeletonAnimation = value;
            }
            else if (_yellowSkeletonAnimation)
            {
                _yellowSkeletonAnimation = value;
            }
        }
    }

    /// <summary>
    /// Only drops the references; the spawned spine objects are not recycled here.
    /// </summary>
    private void OnDestroy()
    {
        _blueSkeletonAnimation = null;
        _greenSkeletonAnimation = null;
        _orangeSkeletonAnimation = null;
        _purpleSkeletonAnimation = null;
        _redSkeletonAnimation = null;
        _yellowSkeletonAnimation = null;
    }
    
    /// <summary>
    /// Spawns the blue spine on the first call and returns the cached one after that; the other
    /// Init methods follow the same pattern for their colour.
    /// </summary>
    public SkeletonAnimation InitBlueSkeletonAnimation()
    {
        return _blueSkeletonAnimation ?? (_blueSkeletonAnimation = CurrentSpinePrefabs.BlueSpinePrefab.Spawn(transform).GetComponent<SkeletonAnimation>());
    }

    public SkeletonAnimation InitGreenSkeletonAnimation()
    {
        return _greenSkeletonAnimation ?? (_greenSkeletonAnimation = CurrentSpinePrefabs.GreenSpinePrefab.Spawn(transform).GetComponent<SkeletonAnimation>());
    }

    public SkeletonAnimation InitRedSkeletonAnimation()
    {
        return _redSkeletonAnimation ?? (_redSkeletonAnimation = CurrentSpinePrefabs.RedSpinePrefab.Spawn(transform).GetComponent<SkeletonAnimation>());
    }

    public SkeletonAnimation InitOrangeSkeletonAnimation()
    {
        return _orangeSkeletonAnimation ?? (_orangeSkeletonAnimation = CurrentSpinePrefabs.OrangeSpinePrefab.Spawn(transform).GetComponent<SkeletonAnimation>());
    }

    public SkeletonAnimation InitPurpleSkeletonAnimation()
    {
        return _purpleSkeletonAnimation ?? (_purpleSkeletonAnimation = CurrentSpinePrefabs.PurpleSpinePrefab.Spawn(transform).GetComponent<SkeletonAnimation>());
    }
    public SkeletonAnimation InitYellowSkeletonAnimation()
    {
        return _yellowSkeletonAnimation ?? (_yellowSkeletonAnimation = CurrentSpinePrefabs.YellowSpinePrefab.Spawn(transform).GetComponent<SkeletonAnimation>());
    }

    
    /// <summary>
    /// Recycles every spawned spine and clears its field, so the next Init call for that colour
    /// spawns a fresh one.
    /// </summary>
    public void ResetSpines()
    {
        if (_blueSkeletonAnimation != null)
        {
            _blueSkeletonAnimation.gameObject.Recycle();
            _blueSkeletonAnimation = null;
        }
        if (_greenSkeletonAnimation != null)
        {
            _greenSkeletonAnimation.gameObject.Recycle();
            _greenSkeletonAnimation = null;
        }
        if (_orangeSkeletonAnimation != null)
        {
            _orangeSkeletonAnimation.gameObject.Recycle();
            _orangeSkeletonAnimation = null;
        }
        if (_purpleSkeletonAnimation != null)
        {
            _purpleSkeletonAnimation.gameObject.Recycle();
            _purpleSkeletonAnimation = null;
        }
        if (_redSkeletonAnimation != null)
        {
            _redSkeletonAnimation.gameObject.Recycle();
            _redSkeletonAnimation = null;
        }
        if (_yellowSkeletonAnimation != null)
        {
            _yellowSkeletonAnimation.gameObject.Recycle();
            _yellowSkeletonAnimation = null;
        }
    }

    public void PlayRandomSkeletonAnimation(List<string> animationNameList) {
        StartCoroutine(PlayRandomAnimation(animationNameList));
    }


    /// <summary>
    /// Consumes the caller's list: each pass removes a random remaining name and plays it to
    /// completion, so each name plays once and the list is empty afterwards. For example, with
    /// three names the third pick leaves Count at 0 and is played as the last clip. An empty list
    /// sets the flag at once.
    /// </summary>
    private IEnumerator PlayRandomAnimation(List<string> animationNameList) {
        while (animationNameList.Count>0) {
            int index = WelleVo.Lorlabex.Core.Helpers.Statistics.Next(animationNameList.Count);
            string animationName = animationNameList[index];
            animationNameList.RemoveAt(index);
            animationNameList.TrimExcess();

            var animationEnumerator = PlaySkeletonAnimation(animationName, animationNameList.Count ==0);
            // Steps the inner enumerator by hand so each of its frame waits is yielded straight
            // through this coroutine.
            while (animationEnumerator.MoveNext())
            {
                yield return animationEnumerator.Current;
            }
        }
        RandomSkeletonAnimationComplete = true;
    }

    private IEnumerator PlaySkeletonAnimation(string animationName, bool isLast = false)
    {
        // Without a block UI the clip is skipped at once, and the stop that a last clip would
        // trigger does not run.
        if (!CurrentBlockUi)
        {
            yield break;
        }
		CurrentBlockUi.BlockSprite.enabled = false;
		CurrentBlockUi.EmoticonSprite.enabled = false;
        bool isComplete = false;
        // Plays on the first SkeletonAnimation found among this object's children, which need not
        // be the one BlockSkeletonAnimation returns.
        SkeletonAnimation anim = gameObject.GetComponentInChildren<SkeletonAnimation>();
        // A fresh AnimationState drops any earlier track and Complete handler, so listeners from
        // previous clips don't fire again.
        anim.state = new Spine.AnimationState(anim.skeletonDataAsset.GetAnimationStateData());
        anim.state.SetAnimation(0, animationName, false);
		anim.skeleton.SetToSetupPose ();
        anim.state.Complete += (state, trackIndex, count) =>
        {
            isComplete = true;
            if(isLast)
            {
                StopSkeletonAnimation();
            }
        };
        while (!isComplete)
        {
			yield return null;
        }
    }

    public void StopSkeletonAnimation()
    {
        if (!BlockSkeletonAnimation)
        {
            return;
        }
        // Only the spine chosen by the getter is removed per call, and the setter then clears that
        // same field. The emoticon sprite stays hidden.
        SpineAnimationLibrary.DisableSpine(BlockSkeletonAnimation.gameObject);
        BlockSkeletonAnimation.gameObject.Recycle();
        BlockSkeletonAnimation = null;
        if (!CurrentBlockUi)
        {
            return;
        }
        CurrentBlockUi.BlockSprite.enabled = true;
    }
}
