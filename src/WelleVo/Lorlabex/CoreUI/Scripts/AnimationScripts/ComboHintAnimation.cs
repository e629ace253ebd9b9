/*
 * Keeps the combo hint glow on the blocks of the current hint groups and takes it off blocks that
 * were hinted last time. Each call to OnShowComboHintEvents compares the new groups with the block
 * UIs it stored on the previous call. Blocks still hinted stay lit, and the rest are flagged off
 * and queued for hiding. The new groups are queued for showing after a short delay.
 * ArrangeParticleSystem does the visual work and decides from each block's HasComboHint flag
 * whether to light it or clear it. Passing null clears every earlier hint and shows nothing new.
 */
using System.Collections;
using System.Collections.Generic;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue;

                    namespace WelleVo.Lorlabex.CoreUI.Scripts.AnimationScripts
                    {
                        public class ComboHintAnimation
                        {
                            public LevelManager CurrentLevelManager;

                            public ComboHintAnimation(LevelManager levelManager)
                            {
                                CurrentLevelManager = levelManager;
                            }

                            /// <summary>
                            /// The block UIs hinted by the previous call. It is replaced at the end
                            /// of each call.
                            /// </summary>
                            private List<BlockUi> _oldBlockUiList = new List<BlockUi>(20);

                            public void OnShowComboHintEvents(List<List<BlockSpace>> effectedBlockSpaces)
                            {
                                var effetedBlockUisList = new List<BlockUi>(20);
                                if (effectedBlockSpaces != null)
                                {
                                    for (var i = 0; i < effectedBlockSpaces.Count; i++)
                                    {
                                        var ebs = effectedBlockSpaces[i];
                                        for (var k = 0; k < ebs.Count; k++)
                                        {
                                            var bs = ebs[k];
                                            var blockspaceUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[bs.X, bs.Y];
                                            if (blockspaceUi.CurrentBlockUi != null)
                                            {
                                                effetedBlockUisList.Add(blockspaceUi.CurrentBlockUi);
                                                // Removing a block that is hinted again keeps it out
                                                // of the hide list, so its glow is not dropped and
                                                // replayed.
                                                _oldBlockUiList.Remove(blockspaceUi.CurrentBlockUi);
                                                // The flag is set at once, before the queued items
                                                // run. ArrangeParticleSystem reads it when it runs,
                                                // so the outcome follows the newest call.
                                                blockspaceUi.CurrentBlockUi.HasComboHint = true;
                                            }
                                        }
                                    }
                                }
                                var animationQueueManager = CurrentLevelManager.CurrentAnimationQueueManager;
                                var hideBlockUiList = new List<BlockUi>(20);
                                // Whatever is still in the old list was not in the new groups, so
                                // these blocks lose their hint.
                                for (var i = 0; i < _oldBlockUiList.Count; i++)
                                {
                                    var blockUi = _oldBlockUiList[i];
                                    blockUi.HasComboHint = false;
                                    hideBlockUiList.Add(blockUi);
                                }
                                // The hide item is queued ahead of the show item.
                                var animationItem = AnimationItemFactory.CreateStopBasedAnimation(null, HideHintEnumerator(hideBlockUiList));

                                // The same arrangement runs again on the hidden blocks when the
                                // item ends. Because the flag is re-read, a block re-flagged by
                                // then gets the glow back instead of losing it.
                                animationItem.OnAnimationEnded += () =>
                                {
                                    for (var i = 0; i < hideBlockUiList.Count; i++)
                                    {
                                        ArrangeParticleSystem(hideBlockUiList[i]);
                                    }
                                };
                                CurrentLevelManager.CurrentAnimationQueueManager.Queue(animationItem);

                                if (effectedBlockSpaces != null)
                                {
                                    animationQueueManager.Queue(AnimationItemFactory.CreateStopBasedAnimation(null, ShowHintEnumerator(effectedBlockSpaces)));
                                }
                                // The new list is stored only after both items are queued. The
                                // next call will treat these blocks as the old hints.
                                _oldBlockUiList = effetedBlockUisList;
                            }

                            /// <summary>
                            /// Does its work during the first step and never waits.
                            /// </summary>
                            private IEnumerator HideHintEnumerator(List<BlockUi> effectedBlockUis)
                            {
                                for (var i = 0; i < effectedBlockUis.Count; i++)
                                {
                                    var blockUi = effectedBlockUis[i];
                                    ArrangeParticleSystem(blockUi);
                                }

                                yield break;
                            }

                            /// <summary>
                            /// Waits 0.2 seconds, then arranges each block. It looks up the block
                            /// UI in each space again when it runs, so it handles whatever block is
                            /// there at that moment.
                            /// </summary>
                            private IEnumerator ShowHintEnumerator(List<List<BlockSpace>> effectedBlockSpaces)
                            {
                                yield return new UnityEngine.WaitForSeconds(.2f);

                                for (var i = 0; i < effectedBlockSpaces.Count; i++)
                                {
                                    var bsList = effectedBlockSpaces[i];
                                    for (var k = 0; k < bsList.Count; k++)
                                    {
                                        var bs = bsList[k];
                                        var blockspaceUi = CurrentLevelManager.CurrentBoardUi.CurrentBlockSpaceUiGrid[bs.X, bs.Y];
                                        if (blockspaceUi.CurrentBlockUi != null)
                                        {
                                            var blockUi = blockspaceUi.CurrentBlockUi;
                                            ArrangeParticleSystem(blockUi);
                                        }
                                    }
                                }
                            }

                            /// <summary>
                            /// Shows or clears one block's hint according to its HasComboHint flag.
                            /// A null block UI is ignored.
                            /// </summary>
                            public static void ArrangeParticleSystem(BlockUi blockUi)
                            {
                                if (blockUi != null)
                                {
                                    if (blockUi.HasComboHint)
                                    {
                                        blockUi.CreateParticleUi(true);
                                        // Lifts the sprite above ordinary blocks. For a block at Y
                                        // = 3, the order is 3 × 10 + 200 = 230, and the particle
                                        // goes 30 below it at 200.
                                        if (blockUi.BlockObject != null && blockUi.BlockObject.CurrentBlockSpace != null)
                                            blockUi.BlockSprite.GetComponent<UnityEngine.Renderer>().sortingOrder = blockUi.BlockObject.CurrentBlockSpace.Y * 10 + 200;
                                        blockUi.SyncExtras();
                                        var cpp = blockUi.CurrentParticleUi.InitComboHint();
                                        cpp.ComboHintParticle.GetComponent<UnityEngine.Renderer>().sortingOrder = blockUi.BlockSprite.GetComponent<UnityEngine.Renderer>().sortingOrder - 30;
                                        // The particle UI is moved onto the block so the glow sits
                                        // under it.
                                        blockUi.CurrentParticleUi.gameObject.transform.position = blockUi.gameObject.transform.position;
                                        cpp.ComboHintParticle.Play();
                                    }
                                    else
                                    {
                                        // Clearing happens only when the block has a particle UI
                                        // with a combo hint; otherwise nothing changes.
                                        if (blockUi.CurrentParticleUi != null)
                                        {
                                            var cpp = blockUi.CurrentParticleUi.GetComboHint();
                                            if (blockUi.CurrentParticleUi != null)
                                                if (cpp != null)
                                                {
                                                    // Restores the ordinary order, which is 30 for Y =
                                                    // 3, and keeps the particle one step below it at 29
                                                    // before stopping it.
                                                    if (blockUi.BlockObject != null && blockUi.BlockObject.CurrentBlockSpace != null)
                                                        blockUi.BlockSprite.GetComponent<UnityEngine.Renderer>().sortingOrder = blockUi.BlockObject.CurrentBlockSpace.Y * 10;
                                                    blockUi.SyncExtras();
                                                    cpp.ComboHintParticle.GetComponent<UnityEngine.Renderer>().sortingOrder = blockUi.BlockSprite.GetComponent<UnityEngine.Renderer>().sortingOrder - 1;
                                                    blockUi.CurrentParticleUi.StopComboHint();
                                                }
                                        }
                                    }
                                }
                            }
                        }
                    }
