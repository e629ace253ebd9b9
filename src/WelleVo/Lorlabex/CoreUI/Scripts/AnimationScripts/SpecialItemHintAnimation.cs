/*
 * Shows hint decor on blocks in groups big enough to make a special item and hides it on blocks
 * that dropped out of such groups. Each call receives groups of block spaces. _oldBlockUiList
 * holds the views hinted by the previous call: views still hinted are taken out of it, and
 * whatever is left gets hidden. A hide item fades those decors and restores their original
 * sprites. When groups are given, a show item follows that picks a hint sprite from group size and
 * block color. The new hinted set then replaces _oldBlockUiList for the next call.
 */
using System.Collections;
using System.Collections.Generic;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
{
	public class SpecialItemHintAnimation
	{
		public LevelManager CurrentLevelManager;

		/// <summary>
		/// Block views flagged by the previous call; swapped for the current set at the end of each
		/// call.
		/// </summary>
		private HashSet<BlockUi> _oldBlockUiList = new HashSet<BlockUi>();

		public SpecialItemHintAnimation(LevelManager levelManager)
		{
			CurrentLevelManager = levelManager;
		}

		public void OnShowSpecialItemEvents(List<List<BlockSpace>> effectedBlockSpaces)
		{
			HashSet<BlockUi> currentBlockUiList = new HashSet<BlockUi>();
			// Null means no groups: every previously hinted view is hidden and no show item is
			// queued.
			if (effectedBlockSpaces != null)
			{
				for (int i = 0; i < effectedBlockSpaces.Count; i++)
				{
					List<BlockSpace> bsList = effectedBlockSpaces[i];
					for (int j = 0; j < bsList.Count; j++)
					{
						BlockSpace bs = bsList[j];
						BlockSpaceUi blockSpaceUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[bs.X, bs.Y];
						// Timer, move bomb and color-changing blocks are never flagged, so they
						// never get a hint.
						if (blockSpaceUi.CurrentBlockUi != null 
						    && !blockSpaceUi.CurrentBlockUi.IsTimerBlock 
						    && !blockSpaceUi.CurrentBlockUi.IsMoveBomb
						    && !blockSpaceUi.CurrentBlockUi.IsColorChangingBlock)
						{
							currentBlockUiList.Add(blockSpaceUi.CurrentBlockUi);

							// Taking a still-hinted view out of the old set keeps it from being
							// hidden; for an old set {A, B} with A seen again, only B is hidden.
							_oldBlockUiList.Remove(blockSpaceUi.CurrentBlockUi);
							blockSpaceUi.CurrentBlockUi.HasSpecialItemHint = true;
						}
					}
				}
			}

			// The flag is cleared now, but the decor and sprite change only when the hide item
			// ends.
			var hideBlockUiList = new List<BlockUi>(20);
			foreach (var blockUi in _oldBlockUiList)
			{
				blockUi.HasSpecialItemHint = false;
				hideBlockUiList.Add(blockUi);
			}

			AnimationItem hideAnimationItem = AnimationItemFactory.CreateStopBasedAnimation(null, HideHintEnumerator(hideBlockUiList));
			hideAnimationItem.OnAnimationEnded += () =>
			{
				for (var index = 0; index < hideBlockUiList.Count; index++)
				{
					var blockUi = hideBlockUiList[index];
					// The flag is read when the item ends, so a view re-flagged by a later call in
					// the meantime keeps its decor enabled.
					blockUi.HintDecor.enabled = blockUi.HasSpecialItemHint;
					blockUi.BlockSprite.sprite = blockUi.OldBlockSprite;
				}
			};
			CurrentLevelManager.CurrentAnimationQueueManager.Queue(hideAnimationItem);

			if (effectedBlockSpaces != null)
			{
				// Queued after the hide item so the fade-out starts before any new sprite is
				// shown.
				CurrentLevelManager.CurrentAnimationQueueManager.Queue(AnimationItemFactory.CreateStopBasedAnimation(null, ShowHintEnumerator(effectedBlockSpaces)));
			}

			_oldBlockUiList = currentBlockUiList;
		}

		/// <summary>
		/// Starts a 0.2 s fade from 1 to 0 on each decor as its own coroutine and returns at once
		/// without waiting for the fades.
		/// </summary>
		private IEnumerator HideHintEnumerator(List<BlockUi> effectedBlockUis)
		{
			for (var index = 0; index < effectedBlockUis.Count; index++)
			{
				var blockUi = effectedBlockUis[index];
				CurrentLevelManager.StartCoroutine(blockUi.HintDecor.FadeToWithEnabling(1f, 0f, 0.2f,false));

			}
			yield break;
		}
	
		private IEnumerator ShowHintEnumerator(List<List<BlockSpace>> effectedBlockSpaces)
		{
			// The 0.2 s wait matches the hide fade length.
			yield return new WaitForSeconds(0.2f);
			for (int i = 0; i < effectedBlockSpaces.Count; i++)
			{
				List<BlockSpace> bsList = effectedBlockSpaces[i];
				for (int j = 0; j < bsList.Count; j++)
				{
					BlockSpace bs = bsList[j];
					BlockSpaceUi blockSpaceUi  = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[bs.X,bs.Y];
					// Needs both a block view and a model block, since the sprite is chosen from
					// the model's type.
					if(blockSpaceUi.CurrentBlockUi == null || bs.CurrentBlock == null)
						continue;

					BlockUi blockUi = blockSpaceUi.CurrentBlockUi;
					if(blockUi.IsColorChangingBlock)
						continue;

					Sprite hintSprite = null;
					bool isSupportedBlockType = true;
					// Nine or more gives a bucket sprite, seven or eight a TNT sprite and five or
					// six a rotor sprite, with SolidColor1 to SolidColor6 mapping to indexes 0 to
					// 5. For example, a group of 8 SolidColor3 blocks calls
					// GetRandomTntHintSprite(2). Groups under five leave hintSprite null.
					if (bsList.Count >= 9)
					{
						switch (bs.CurrentBlock.BlockType)
						{
							case BlockType.SolidColor1:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomBucketHintSprite(0);
								break;
							case BlockType.SolidColor2:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomBucketHintSprite(1);
								break;
							case BlockType.SolidColor3:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomBucketHintSprite(2);
								break;
							case BlockType.SolidColor4:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomBucketHintSprite(3);
								break;
							case BlockType.SolidColor5:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomBucketHintSprite(4);
								break;
							case BlockType.SolidColor6:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomBucketHintSprite(5);
								break;
							default:
								isSupportedBlockType = false;
								break;
						}
					}
					else if (bsList.Count >= 7)
					{
						switch (bs.CurrentBlock.BlockType)
						{
							case BlockType.SolidColor1:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomTntHintSprite(0);
								break;
							case BlockType.SolidColor2:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomTntHintSprite(1);
								break;
							case BlockType.SolidColor3:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomTntHintSprite(2);
								break;
							case BlockType.SolidColor4:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomTntHintSprite(3);
								break;
							case BlockType.SolidColor5:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomTntHintSprite(4);
								break;
							case BlockType.SolidColor6:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomTntHintSprite(5);
								break;
							default:
								isSupportedBlockType = false;
								break;
						}
					}
					else if (bsList.Count >= 5)
					{
						switch (bs.CurrentBlock.BlockType)
						{
							case BlockType.SolidColor1:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomRotorHintSprite(0);
								break;
							case BlockType.SolidColor2:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomRotorHintSprite(1);
								break;
							case BlockType.SolidColor3:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomRotorHintSprite(2);
								break;
							case BlockType.SolidColor4:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomRotorHintSprite(3);
								break;
							case BlockType.SolidColor5:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomRotorHintSprite(4);
								break;
							case BlockType.SolidColor6:
								hintSprite = CurrentLevelManager.CurrentBoardUi.GetRandomRotorHintSprite(5);
								break;
							default:
								isSupportedBlockType = false;
								break;
						}
					}
					// Non-solid blocks in a group of five or more are skipped, and their decor
					// state is left unchanged.
					if (!isSupportedBlockType) continue;
					// The flag may have been cleared by a later call between queuing and running,
					// and then no sprite is applied.
					if (hintSprite != null && blockUi.HasSpecialItemHint)
					{
						blockUi.HintDecor.sprite = hintSprite;
						switch (bs.CurrentBlock.BlockType)
						{
							case BlockType.SolidColor1:
							case BlockType.SolidColor2:
							case BlockType.SolidColor3:
							case BlockType.SolidColor4:
							case BlockType.SolidColor5:
							case BlockType.SolidColor6:
								blockUi.BlockSprite.sprite = hintSprite;
								break;
						}

						// Fades from the decor's current alpha, so an unfinished fade-out does not
						// jump.
						CurrentLevelManager.StartCoroutine(blockUi.HintDecor.FadeTo(blockUi.HintDecor.color.a, 1f, 0.2f));
					}
					// For groups under five, only the enabled state follows the flag.
					blockUi.HintDecor.enabled = blockUi.HasSpecialItemHint;
				}
			}
		}
	}
}
