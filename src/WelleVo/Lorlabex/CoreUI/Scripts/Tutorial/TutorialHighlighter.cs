/*
 * Tutorial highlighting that lifts board objects out of the main camera's view into the UI
 * camera's view and places depth-mask instances around them. A highlighted object is moved with
 * PositionInUiCamera, scaled by the ratio of the UI camera's orthographic size to the main
 * camera's, and given the "UI" layer and the "VeryFront" sorting layer. The reset methods reverse
 * those steps with PositionInMainCamera and the "Blocks" layers. Depth masks come from the
 * tutorial manager's DepthMaskPrefab and are parented under a caller-supplied object. The tutorial
 * manager's HighlightedBlockUIs and HighlightedBlockSpaceUIs lists are cleared and refilled on
 * each call.
 */
using System.Linq;
using WelleVo.MatchEngine.Libs.AutoMotion.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Tutorial
{
    public class TutorialHighlighter : MonoBehaviour
    {
        /// <summary>
        /// Each block gets a hidden depth mask at its position, raised 0.02 and converted to
        /// UI-camera space. Extra masks are added toward each neighbour to the right or below, and
        /// then the block is highlighted. touchIndex always equals i, so the index arguments refer
        /// to array positions. With three blocks and validTouchIndex 1, the masks for blocks 0 and
        /// 2 are tagged "canttouchthis".
        /// </summary>
        public static void BringBlockUIsFront(LevelManager levelManager, BlockUi[] blockUIs, GameObject parentObject, System.Action onTutorialEnd = null, int? validTouchIndex = null, int? invalidTouchIndex = null)
        {
            levelManager.CurrentTutorialManager.HighlightedBlockUIs.Clear();
            int touchIndex = 0;
            for (int i = 0; i < blockUIs.Length; i++)
            {
                BlockUi blockUi = blockUIs[i];
                // && binds tighter than ||. A mask is disabled when a valid index is given and
                // this is not it, or when an invalid index is given and this is it.
                bool disabled = validTouchIndex != null && touchIndex != validTouchIndex || (invalidTouchIndex != null && touchIndex == invalidTouchIndex && invalidTouchIndex != null);

                // The mask position is read before HighlightBlockUI runs, because that call
                // overwrites the block's own position with its UI-camera position.
                Vector3 position = levelManager.CurrentOrientationManager.PositionInUiCamera(blockUi.transform.position + new Vector3(0f, 0.02f, 0f));
                GameObject depthMask = CreateDepthMaskForGameObject(levelManager, parentObject, disabled, position);

                depthMask.GetComponent<Renderer>().enabled = false;
                touchIndex++;

                // Finds a block to the right that is more than 0 and at most 1 unit away, with the
                // same truncated y. For example, blocks at (2, 3) and (3, 3.4) match, since dx is
                // 1 and (int)3.4 is 3. The strict > 0 keeps the block from matching itself.
                bool xSideBlock = blockUIs.Any(p => p.transform.position.x - blockUi.transform.position.x <= 1 && (p.transform.position.x - blockUi.transform.position.x) > 0 && (int)p.transform.position.y == (int)blockUi.transform.position.y);
                // Mirrors the x test downward: a block at most 1 unit below with the same
                // truncated x.
                bool ySideBlock = blockUIs.Any(p => blockUi.transform.position.y - p.transform.position.y <= 1 && (blockUi.transform.position.y - p.transform.position.y) > 0 && (int)p.transform.position.x == (int)blockUi.transform.position.x);

                if (xSideBlock)
                {
                    // Half a unit to the right is the midpoint between the two blocks. z is pushed
                    // back by 1, and the collider and renderer are turned off so this mask takes
                    // no touches.
                    Vector3 xPosition = position;
                    xPosition.x += 0.5f;
                    xPosition.z += 1;
                    GameObject xBlocker = CreateDepthMaskForGameObject(levelManager, parentObject, true, xPosition);
                    xBlocker.GetComponent<Collider2D>().enabled = false;
                    xBlocker.GetComponent<Renderer>().enabled = false;
                }

                if (ySideBlock)
                {
                    Vector3 yPosition = position;
                    yPosition.y -= 0.5f;
                    yPosition.z += 1;
                    GameObject yBlocker = CreateDepthMaskForGameObject(levelManager, parentObject, true, yPosition);
                    yBlocker.GetComponent<Collider2D>().enabled = false;
                    yBlocker.GetComponent<Renderer>().enabled = false;
                }

                HighlightBlockUI(blockUi, levelManager);
                levelManager.CurrentTutorialManager.HighlightedBlockUIs.Add(blockUi);
            }
        }

        /// <summary>
        /// No neighbour or mask handling here. Each space is highlighted and recorded after the
        /// list is cleared.
        /// </summary>
        public static void BringBlockSpaceUIsFront(LevelManager levelManager, BlockSpaceUi[] blockSpaceUIs)
        {
            levelManager.CurrentTutorialManager.HighlightedBlockSpaceUIs.Clear();

            for (int i = 0; i < blockSpaceUIs.Length; i++)
            {
                BlockSpaceUi blockSpaceUi = blockSpaceUIs[i];
                HighlightBlockSpace(blockSpaceUi, levelManager);
                levelManager.CurrentTutorialManager.HighlightedBlockSpaceUIs.Add(blockSpaceUi);
            }
        }

        /// <summary>
        /// The Highlight flag makes a second call a no-op, so the position is not converted twice
        /// and the scale is not multiplied twice. With UI orthographic size 5 and main size 10, the
        /// block's scale is halved. GetComponentsInChildren includes the root, so the block itself
        /// also moves to the "UI" layer.
        /// </summary>
        public static void HighlightBlockUI(BlockUi blockUi, LevelManager levelManager)
        {
            if (blockUi != null && blockUi.gameObject != null && !blockUi.Highlight)
            {
                blockUi.transform.position = levelManager.CurrentOrientationManager.PositionInUiCamera(blockUi.transform.position);
                blockUi.transform.localScale *= (levelManager.CurrentOrientationManager.UiCamera.orthographicSize / levelManager.CurrentOrientationManager.MainCamera.orthographicSize);

                Transform[] transforms = blockUi.GetComponentsInChildren<Transform>();

                for (int i = 0; i < transforms.Length; i++)
                {
                    transforms[i].gameObject.layer = LayerMask.NameToLayer("UI");

                    Renderer renderer = transforms[i].GetComponent<Renderer>();
                    if (renderer)
                    {
                        renderer.sortingLayerName = "VeryFront";
                    }
                }

                // Beachball UIs can have different layer orders. Therefore, they are handled seperately.
                GameObject beachBallGenerator = blockUi.GetBeachBallGenerator();
                // A beach-ball generator takes precedence. The bubble generator is only looked up
                // when there is none.
                if (beachBallGenerator != null)
                {
                    BeachBallGeneratorController comp = beachBallGenerator.GetComponent<BeachBallGeneratorController>();
                    comp.UpdateSorting(9, 10);
                }
                else
                {
                    GameObject bubbleGenerator = blockUi.GetBubbleGenerator();
                    if (bubbleGenerator != null)
                    {
                        BubbleGeneratorController comp = bubbleGenerator.GetComponent<BubbleGeneratorController>();
                        comp.UpdateSorting(9, 10);
                    }
                }

                blockUi.Highlight = true;
            }

        }

        /// <summary>
        /// Undoes HighlightBlockUI: it converts back with PositionInMainCamera, divides the scale
        /// by the same camera ratio, and restores the "Blocks" layers and the generator sorting.
        /// ResetHighlight is set here, and neither flag is cleared in this class. Through these
        /// methods a block is highlighted at most once and reset at most once.
        /// </summary>
        public static void ResetHighlightBlockUI(BlockUi blockUi, LevelManager levelManager)
        {
            if (blockUi != null && blockUi.gameObject != null && !blockUi.ResetHighlight)
            {
                blockUi.transform.position = levelManager.CurrentOrientationManager.PositionInMainCamera(blockUi.transform.position);
                blockUi.transform.localScale /= (levelManager.CurrentOrientationManager.UiCamera.orthographicSize / levelManager.CurrentOrientationManager.MainCamera.orthographicSize);
                blockUi.gameObject.layer = LayerMask.NameToLayer("Blocks");

                Transform[] transforms = blockUi.GetComponentsInChildren<Transform>();

                for (int i = 0; i < transforms.Length; i++)
                {
                    transforms[i].gameObject.layer = LayerMask.NameToLayer("Blocks");

                    Renderer renderer = transforms[i].GetComponent<Renderer>();
                    if (renderer)
                    {
                        renderer.sortingLayerName = "Blocks";
                    }
                }

                // Beachball UIs can have different layer orders. Therefore, they are handled seperately.
                if (blockUi.GetBeachBallGenerator() != null)
                {
                    BeachBallGeneratorController comp = blockUi.GetBeachBallGenerator().GetComponent<BeachBallGeneratorController>();
                    comp.UpdateSorting(3, 10);

                }
                else if (blockUi.GetBubbleGenerator() != null)
                {
                    BubbleGeneratorController comp = blockUi.GetBubbleGenerator().GetComponent<BubbleGeneratorController>();
                    comp.UpdateSorting(3, 10);
                }

                // SyncExtras runs last, after the block's position, scale and layers are back in
                // main-camera terms.
                blockUi.SyncExtras();

                blockUi.ResetHighlight = true;
            }
        }

        /// <summary>
        /// The Constraint's current layer acts as the guard instead of a flag. A Constraint already
        /// on "UI" is left as it is, so the scale is not applied twice.
        /// </summary>
        public static void HighlightBlockSpace(BlockSpaceUi blockSpaceUi, LevelManager levelManager)
        {
            if (blockSpaceUi.Constraint.gameObject.layer != LayerMask.NameToLayer("UI"))
            {
                blockSpaceUi.Constraint.gameObject.layer = LayerMask.NameToLayer("UI");
                blockSpaceUi.Constraint.GetComponent<Renderer>().sortingLayerName = "VeryFront";

                blockSpaceUi.Constraint.transform.position = levelManager.CurrentOrientationManager.PositionInUiCamera(blockSpaceUi.Constraint.transform.position);
                blockSpaceUi.Constraint.transform.localScale *= (levelManager.CurrentOrientationManager.UiCamera.orthographicSize / levelManager.CurrentOrientationManager.MainCamera.orthographicSize);
            }
        }

        /// <summary>
        /// The guard is the "Default" layer. The scale is divided by UICameraMultiplier /
        /// MainCameraMultiplier, not by the orthographic-size ratio used when highlighting.
        /// </summary>
        public static void ResetHighlightBlockSpace(BlockSpaceUi blockSpaceUi, LevelManager levelManager)
        {
            if (blockSpaceUi.Constraint.gameObject.layer != LayerMask.NameToLayer("Default"))
            {
                blockSpaceUi.Constraint.gameObject.layer = LayerMask.NameToLayer("Default");
                blockSpaceUi.Constraint.GetComponent<Renderer>().sortingLayerName = "Blocks";

                blockSpaceUi.Constraint.transform.position = levelManager.CurrentOrientationManager.PositionInMainCamera(blockSpaceUi.Constraint.transform.position);
                blockSpaceUi.Constraint.transform.localScale /= (levelManager.CurrentOrientationManager.UICameraMultiplier / levelManager.CurrentOrientationManager.MainCameraMultiplier);
            }
        }

        /// <summary>
        /// Works like BringBlockUIsFront for plain GameObjects, but accepts a set of allowed
        /// indexes and does nothing when the array is null. It never changes the objects
        /// themselves. The main masks keep their renderers on, and neighbour masks only lose their
        /// colliders.
        /// </summary>
        public static void HighlightInGameObjects(LevelManager levelManager, GameObject[] gameObjects, GameObject parentObject, System.Action onTutorialEnd = null,
            int[] validTouchIndexes = null, int? invalidTouchIndex = null)
        {
            if (gameObjects != null)
            {
                int touchIndex = 0;
                for (int i = 0; i < gameObjects.Length; i++)
                {
                    GameObject go = gameObjects[i];
                    // With validTouchIndexes {0, 2}, the mask at index 1 is tagged
                    // "canttouchthis". Index 1 is also disabled if invalidTouchIndex is 1.
                    bool disabled = validTouchIndexes != null && !validTouchIndexes.Contains(touchIndex) ||
                                    invalidTouchIndex != null && touchIndex == invalidTouchIndex && invalidTouchIndex != null;

                    // Subtracting (0, -0.02, 0) raises the position by 0.02, the same offset
                    // BringBlockUIsFront adds.
                    Vector3 position = levelManager.CurrentOrientationManager.PositionInUiCamera(go.transform.position - new Vector3(0f, -0.02f, 0f));
                    CreateDepthMaskForGameObject(levelManager, parentObject, disabled, position);

                    touchIndex++;

                    bool xSideBlock = false;
                    bool ySideBlock = false;

                    foreach (GameObject p in gameObjects)
                    {
                        if (p.transform.position.x - go.transform.position.x <= 1f && (p.transform.position.x - go.transform.position.x) > 0 &&
                            (int)p.transform.position.y == (int)go.transform.position.y)
                        {
                            xSideBlock = true;
                        }

                        if (go.transform.position.y - p.transform.position.y <= 1f && (go.transform.position.y - p.transform.position.y) > 0 && (int)p.transform.position.x == (int)go.transform.position.x)
                        {
                            ySideBlock = true;
                        }

                        // Once both neighbours are found, the remaining objects cannot change
                        // either flag.
                        if (xSideBlock && ySideBlock)
                        {
                            break;
                        }
                    }

                    if (xSideBlock)
                    {
                        Vector3 xPosition = position;
                        xPosition.x += 0.5f;
                        xPosition.z += 1;
                        GameObject xBlocker = CreateDepthMaskForGameObject(levelManager, parentObject, true, xPosition);
                        xBlocker.GetComponent<Collider2D>().enabled = false;
                    }

                    if (ySideBlock)
                    {
                        Vector3 yPosition = position;
                        yPosition.y -= 0.5f;
                        yPosition.z += 1;
                        GameObject yBlocker = CreateDepthMaskForGameObject(levelManager, parentObject, true, yPosition);
                        yBlocker.GetComponent<Collider2D>().enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Every mask is scaled by 0.038 times the UI/main orthographic-size ratio, so a ratio of
        /// 0.5 gives 0.019. SetZOfDepthMask runs after parenting and scaling.
        /// </summary>
        private static GameObject CreateDepthMaskForGameObject(LevelManager levelManager, GameObject parentObject, bool disabled, Vector3 position)
        {
            GameObject depthMask = Instantiate(levelManager.CurrentTutorialManager.DepthMaskPrefab, position,
                        Quaternion.identity);
            // Assigning transform.parent keeps the world position, so the mask stays where it was
            // instantiated.
            depthMask.transform.parent = parentObject.transform;
            depthMask.transform.localScale = new Vector3(0.038f, 0.038f, 1f) * (levelManager.CurrentOrientationManager.UiCamera.orthographicSize / levelManager.CurrentOrientationManager.MainCamera.orthographicSize);
            TutorialHelper.SetZOfDepthMask(depthMask);
            if (disabled)
            {
                depthMask.tag = "canttouchthis";
            }

            return depthMask;
        }

        /// <summary>
        /// Unlike board masks, the scale here comes straight from xScale and yScale and is not
        /// adjusted by the camera ratio. z is forced to -8.5 and y is lowered by 0.1 before the
        /// mask is created.
        /// </summary>
        public static GameObject HighlightUiObject(TutorialManager tutorialManager, GameObject parentObject, Vector3 targetPosition, System.Action actionToBePerformed = null, float xScale = 0.19f, float yScale = 0.1f, Button buttonToBeEnabled = null)
        {
            if (buttonToBeEnabled != null)
            {
                EnableHelper.SetButtonInteractable(buttonToBeEnabled, true);
            }

            targetPosition.z = -8.5f;
            targetPosition.y -= 0.1f;
            GameObject mask = Instantiate(tutorialManager.DepthMaskPrefab, targetPosition, Quaternion.identity);
            mask.transform.parent = parentObject.transform;
            mask.transform.localScale = new Vector3(xScale, yScale, 1f);
            TutorialHelper.SetZOfDepthMask(mask);

            return mask;
        }

        public static GameObject HighlightBoosterButton(LevelManager levelManager, GameObject parentObject, Button buttonToBeEnabled = null)
        {
            // Highlight the button
            if (buttonToBeEnabled != null)
            {
                // The +0.1 in y cancels the 0.1 that HighlightUiObject subtracts, so the mask sits
                // at the button's own height.
                GameObject buttonMask = TutorialHighlighter.HighlightUiObject(
                    levelManager.CurrentTutorialManager,
                    parentObject,
                    buttonToBeEnabled.transform.position + new Vector3(0, 0.1f),
                    xScale: 0.06f,
                    yScale: 0.06f);
                buttonMask.tag = "canttouchthis";
                buttonMask.GetComponent<Renderer>().enabled = false;
                EnableHelper.SetButtonInteractable(buttonToBeEnabled, true);
            }

            // highlight the game area.
            float xLength = levelManager.CurrentLevel.CurrentBoard.CurrentBlockSpaceGrid.XLength;
            float yLength = levelManager.CurrentLevel.CurrentBoard.CurrentBlockSpaceGrid.YLength;
            // The midpoints are cell-centre coordinates: a board with xLength 9 gives xMid 4, the
            // centre of cells 0 to 8.
            float xMid = (xLength - 1) / 2;
            float yMid = (yLength - 1) / 2;
            // Tall boards are capped at nine rows centred at yLength - 5. With yLength 12, yMid is
            // 7 and rows 3 to 11 are covered, which are the top nine. With yLength 9, both
            // formulas give 4.
            if (yLength >= 9)
            {
                yMid = yLength - 5;
                yLength = 9;
            }

            Vector3 targetPosition = levelManager.CurrentOrientationManager.PositionInUiCamera(new Vector3(xMid, yMid, 0));
            targetPosition.z = -8.5f;

            GameObject mask = Instantiate(levelManager.CurrentTutorialManager.DepthMaskPrefab, targetPosition, Quaternion.identity);
            mask.transform.parent = parentObject.transform;
            mask.GetComponent<BoxCollider2D>().size = new Vector2(0.98f, 0.98f);
            // The multiplier is 1 when the main camera's orthographic size is 8.45, so a 9x9 board
            // gets scale 0.48. At size 16.9 the multiplier is 0.5 and the scale is 0.24.
            float multiplier = 8.45f / levelManager.CurrentOrientationManager.MainCamera.orthographicSize;
            mask.transform.localScale = new Vector3((xLength / 9) * 0.48f * multiplier, (yLength / 9) * 0.48f * multiplier, 1);
            TutorialHelper.SetZOfDepthMask(mask);
            mask.GetComponent<Renderer>().enabled = false;

            // Change layering of the scene
            levelManager.CurrentOrientationManager.MainCamera.depth = 2;
            levelManager.CurrentOrientationManager.UiCamera.depth = 1;
            levelManager.CurrentOrientationManager.PushBackgroundToUi();

            return mask;
        }
    }
}
