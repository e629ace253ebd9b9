/*
 * Ties one grid cell's view to the block view that occupies it and handles removing that block.
 * Assigning CurrentBlockUi links the block back to this cell's GameObject and, the first time,
 * sets the block's sprite sorting orders from the cell's row. The destroy methods detach the block
 * first. They then either return an explode animation item whose start and end handlers clean the
 * block up, or stop and pool the block immediately.
 */
using System;
using FendeNor.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
	public class BlockSpaceUi : MonoBehaviour
	{
		public GameObject BordersGo;

		public SpriteRenderer[] Borders;
		public SpriteRenderer Constraint;

		internal BlockSpace BlockSpaceObject { get; set; }
		public bool SortingOrderSetFlag = true;
		/// <summary>
		/// The setter clears the old block's back-link before linking the new one; sorting orders
		/// are set only on the first non-null assignment while SortingOrderSetFlag is true.
		/// </summary>
		internal BlockUi CurrentBlockUi
		{
			get { return _currentBlockUi; }
			set
			{
				if (_currentBlockUi != null)
				{
					_currentBlockUi.CurrentBlockSpaceUi = null;
				}

				_currentBlockUi = value;
				if (value != null)
				{
					_currentBlockUi.CurrentBlockSpaceUi = gameObject;
					if (SortingOrderSetFlag)
					{
						SortingOrderSetFlag = false;
						ArrangeSortingOrders(BlockSpaceObject, _currentBlockUi);
					}
				}
			}
		}
		public GameObject TeleportIn;
		public GameObject TeleportOut;
		public SpriteMask TeleportMask;
		public ParticleSystem TeleportInParticles;
		public ParticleSystem TeleportOutParticles;

		public ParticleSystem TeleportParticles;
		public BlockUi _currentBlockUi;
		/// <summary>
		/// Worked example: with ShowUpToDown false and Y = 2, sortingOrder = (9 - 2) * 10 = 70,
		/// giving glow 69, block 70, hint decor 71 and front decor 73, all within the row's step of
		/// 10.
		/// </summary>
		public static void ArrangeSortingOrders(BlockSpace blockSpace, BlockUi blockUi)
		{
			if (blockUi != null && blockSpace != null)
			{
				int sortingOrder;
				if(!LoadingScreen.Instance.ShowUpToDown){
					sortingOrder = (9 - blockSpace.Y) * 10;
				}else{
					sortingOrder = blockSpace.Y * 10;
				}
				blockUi.GlowBlockSprite.sortingOrder = sortingOrder-1;
				blockUi.BlockSprite.sortingLayerName = "Blocks";
				blockUi.BlockSprite.sortingOrder = sortingOrder;
				if (blockUi.CurrentParticleUi != null)
				{
					AnimationScripts.ComboHintAnimation.ArrangeParticleSystem(blockUi);
				}
				blockUi.FrontBlockDecor.sortingOrder = sortingOrder+3;
				blockUi.HintDecor.sortingOrder = sortingOrder + 1;
				blockUi.SyncExtras();
			}
		}

		#region babuscaBlockSpaceprites
		public enum BorderType
		{
			BorderTopLeftCorner = 0,
			BorderTopLine = 1,
			BorderTopRightCorner = 2,
			BorderRightLine = 3,
			BorderBottomRightCorner = 4,
			BorderBottomLine = 5,
			BorderBottomLeftCorner = 6,
			BorderLeftLine = 7,
			BorderEmpty = 8,
			BorderTopLeftExternalCorner = 9,
			BorderTopRightExternalCorner = 10,
			BorderBottomRightExternalCorner = 11,
			BorderBottomLeftExternalCorner = 12,
			BorderNone = 13
		}

		/// <summary>
		/// Blocking spaces get BorderRightLine and every other type gets BorderNone; the initial
		/// value is always overwritten.
		/// </summary>
		internal BorderType ChooseSprite()
		{
			BorderType type = BorderType.BorderTopLeftCorner;
			if (BlockSpaceObject.Type == BlockSpaceType.Blocking)
			{
				type = BorderType.BorderRightLine;
			}
			else
			{
				type = BorderType.BorderNone;
			}


			return type;
		}
		#endregion

		/// <summary>
		/// Detaching through the setter also clears the block's back-link; the collider is disabled
		/// so the block no longer takes 2D physics hits while it is being removed.
		/// </summary>
		public BlockUi DestroyCurrentWithoutAnimation()
		{
			var blockUi = CurrentBlockUi;
			CurrentBlockUi = null;
			if (blockUi != null && blockUi.gameObject.GetComponent<Collider2D>() != null)
			{
				blockUi.gameObject.GetComponent<Collider2D>().enabled = false;
			}
			return blockUi;
		}

		/// <summary>
		/// The block leaves the cell at once but is only cleaned up when the returned item runs. On
		/// start its special animations stop and, optionally, its emoticon and puzzle box effects
		/// are hidden; on end it goes back to the pool. With no block, an empty animation is
		/// returned.
		/// </summary>
		public AnimationItem DestroyCurrentBlockUi(bool shouldPlayStar= true, bool shouldHideEmoticon = true)
		{

			var blockUi = DestroyCurrentWithoutAnimation();
			var animation = AnimationItemFactory.CreateEmptyAnimation();
			if (blockUi != null)
			{
				animation = new BlockExplodeAnimationItem(blockUi, shouldPlayStar);
				animation.OnAnimationStarted += () => blockUi.StopAllSpecialAnimation();
				animation.OnAnimationEnded += () => blockUi.ReturnToPool(5f);
				if (shouldHideEmoticon)
				{
					animation.OnAnimationStarted += () =>
					{
						blockUi.EmoticonSprite.sprite = null;
						blockUi.EmoticonSprite.enabled = false;
					};
				}
				var puzzleBox = blockUi.GetPuzzleBoxObject();
				if (puzzleBox != null)
				{
					animation.OnAnimationStarted += () =>
					{
						puzzleBox.GetComponent<Animator>().enabled = false;
						var trail = puzzleBox.GetComponent<PuzzleCubeTrail>();
						trail.colorEffect.gameObject.SetActive(false);
					};
				}
			}

			return animation;
		}

		/// <summary>
		/// Same removal without an animation: the block is stopped and pooled at once.
		/// </summary>
		public void DestroyCurrentBlockUiRotor(bool shouldPlayStar= true, bool shouldHideEmoticon = true)
		{
			
			var blockUi = DestroyCurrentWithoutAnimation();
			if (blockUi != null)
			{
				blockUi.StopAllSpecialAnimation();
				blockUi.ReturnToPoolNow();
				if (shouldHideEmoticon)
				{
					blockUi.EmoticonSprite.sprite = null;
					blockUi.EmoticonSprite.enabled = false;

				}
			}
		}

		/// <summary>
		/// Builds an explode animation for the current block without detaching it.
		/// </summary>
		public AnimationItem SuggestCurrentBlockUi()
		{
			return new BlockExplodeAnimationItem(CurrentBlockUi, true);
		}

		public BlockUi RemoveCurrentBlockUi()
		{
			var blockUi = CurrentBlockUi;
			CurrentBlockUi = null;
			return blockUi;
		}

		public void PlayTeleportParticles()
		{
			if (TeleportParticles != null)
			{
				TeleportParticles.Play();
			}
		}


	}
}
