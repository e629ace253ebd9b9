/*
 * Sets the 2D border sprites of every cell in a BlockSpaceUiGrid from the cell types in that grid.
 * For each playable cell it tests the eight neighbours, counting Ghost, Blocking or unreachable
 * ones as places a border may go, then fills fixed Borders slots: 0 a checkered base sprite, 6, 8,
 * 3 and 1 the corners from top-left clockwise, 7 and 2 the top and bottom edges, 4 and 5 the left
 * and right ones. Corner pieces are decided first and recorded in flags that the edge strips then
 * read for their offset and stretch. With LoadingScreen.Instance.Show3DBg set, every slot is
 * cleared and hidden instead.
 */
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.SimpleTypes;
using FendeNor.Lorlabex.CoreUI.Scripts;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts
{
    /// <summary>
    /// Has no fields; its one static method rewrites the border slots of a whole grid on each call.
    /// </summary>
    public class BorderCalculator
    {
        /// <summary>
        /// Requires every cell's Borders to hold at least nine renderers and borderSprites at least
        /// nine sprites, as indices up to 8 are read from both. modelGrid is only used to build the
        /// BlockSpacePoint for neighbour steps; cell types are read from grid itself.
        /// </summary>
        public static void DrawBordersForBlockSpace(BlockSpaceUiGrid grid, Sprite[] borderSprites,
            BlockSpaceGrid modelGrid)
        {
            // Visits every (i, j) cell, XLength by YLength; each cell's result depends only on its
            // neighbours' types, not on how they were drawn.
            for (int i = 0; i < grid.XLength; i++)
            for (int j = 0; j < grid.YLength; j++)
            {
                // ui and grid[i, j] are the same cell; types are read through grid[i, j] and
                // renderers written through ui.
                var ui = grid[i, j];

                // BordersGo's renderer is on only in 3D mode and only for a cell that is neither
                // Ghost nor Blocking; in 2D mode this always yields false.
                ui.BordersGo.GetComponent<SpriteRenderer>().enabled = LoadingScreen.Instance.Show3DBg &&
                                                                      !(grid[i, j].BlockSpaceObject.Type ==
                                                                            BlockSpaceType.Ghost ||
                                                                        grid[i, j].BlockSpaceObject.Type ==
                                                                            BlockSpaceType.Blocking);
                // Clears every slot in both modes. In 2D mode the slots are left enabled here, and
                // the loop at the end turns off each one that gets no sprite.
                for (int k = 0; k < ui.Borders.Length; k++)
                {
                    ui.Borders[k].sprite = null;
                    ui.Borders[k].enabled = !LoadingScreen.Instance.Show3DBg;
                }

                // In 3D mode the cleared slots stay disabled, so no 2D border is drawn.
                if (LoadingScreen.Instance.Show3DBg)
                    continue;

                // Ghost and Blocking cells draw no border of their own; they are what the borders
                // of their playable neighbours are drawn against.
                if (grid[i, j].BlockSpaceObject.Type == BlockSpaceType.Ghost
                    || grid[i, j].BlockSpaceObject.Type == BlockSpaceType.Blocking)
                {
                    // Show3DBg is known false here, so this turns BordersGo off and leaves each
                    // slot enabled but without a sprite, which shows nothing.
                    ui.BordersGo.GetComponent<SpriteRenderer>().enabled = LoadingScreen.Instance.Show3DBg;
                    for (int k = 0; k < ui.Borders.Length; k++)
                    {
                        ui.Borders[k].sprite = null;
                        ui.Borders[k].enabled = !LoadingScreen.Instance.Show3DBg;
                    }

                    continue;
                }

                {
                    // Each Move call below returns a bool; on false the matching flag keeps its
                    // default of true.
                    var center = new BlockSpacePoint(i, j, modelGrid);

                    // Clears slots 0 to 8 again; only these nine are used below.
                    for (int k = 0; k < 9; k++)
                    {
                        ui.Borders[k].sprite = null;
                    }

                    // A flag is true when a border may be drawn toward that neighbour: the
                    // neighbour is Ghost or Blocking, or the step to it failed. Since all start
                    // true, a side whose step fails is treated like a Ghost or Blocking neighbour.
                    bool isTopAvailable = true;
                    bool isRightAvailable = true;
                    bool isBottomAvailable = true;
                    bool isLeftAvailable = true;

                    // A diagonal is only tested after its first step succeeds, so when the step up
                    // fails isTopRightAvailable is never read from the grid and stays true.
                    bool isTopLeftAvailable = true;
                    bool isTopRightAvailable = true;
                    bool isBottomRightAvailable = true;
                    bool isBottomLeftAvailable = true;

                    {
                        // Each block takes one side and then one more step for a diagonal: up then
                        // right, right then down, down then left, left then up.
                        var point = center;
                        if (point.MoveUp())
                        {
                            // Example: a Blocking cell above sets isTopAvailable true; any other
                            // type sets it false, and then no top strip is drawn.
                            isTopAvailable =
                                grid[point].BlockSpaceObject.Type == BlockSpaceType.Ghost ||
                                grid[point].BlockSpaceObject.Type == BlockSpaceType.Blocking;
                            if (point.MoveRight())
                                isTopRightAvailable = grid[point].BlockSpaceObject.Type == BlockSpaceType.Ghost ||
                                                      grid[point].BlockSpaceObject.Type == BlockSpaceType.Blocking;
                        }
                    }
                    {
                        var point = center;
                        if (point.MoveRight())
                        {
                            isRightAvailable = grid[point].BlockSpaceObject.Type == BlockSpaceType.Ghost ||
                                               grid[point].BlockSpaceObject.Type == BlockSpaceType.Blocking;
                            if (point.MoveBottom())
                                isBottomRightAvailable = grid[point].BlockSpaceObject.Type == BlockSpaceType.Ghost ||
                                                         grid[point].BlockSpaceObject.Type == BlockSpaceType.Blocking;
                        }
                    }
                    {
                        var point = center;
                        if (point.MoveBottom())
                        {
                            isBottomAvailable = grid[point].BlockSpaceObject.Type == BlockSpaceType.Ghost ||
                                                grid[point].BlockSpaceObject.Type == BlockSpaceType.Blocking;
                            if (point.MoveLeft())
                                isBottomLeftAvailable = grid[point].BlockSpaceObject.Type == BlockSpaceType.Ghost ||
                                                        grid[point].BlockSpaceObject.Type == BlockSpaceType.Blocking;
                        }
                    }
                    {
                        var point = center;
                        if (point.MoveLeft())
                        {
                            isLeftAvailable = grid[point].BlockSpaceObject.Type == BlockSpaceType.Ghost ||
                                              grid[point].BlockSpaceObject.Type == BlockSpaceType.Blocking;
                            if (point.MoveUp())
                                isTopLeftAvailable = grid[point].BlockSpaceObject.Type == BlockSpaceType.Ghost ||
                                                     grid[point].BlockSpaceObject.Type == BlockSpaceType.Blocking;
                        }
                    }

                    // Checkerboard choice for slot 0: (2, 3) sums to 5, odd, so it gets
                    // borderSprites[8]; (2, 4) sums to 6 and gets borderSprites[0].
                    var isEvenCell = (i + j) % 2 == 0;

                    ui.Borders[0].sprite = isEvenCell ? borderSprites[0] : borderSprites[8];

                    // Only alpha is replaced; red, green and blue keep the renderer's current
                    // values.
                    var oldColor = ui.Borders[0].color;
                    // Unity Color channels run from 0 to 1, so 130 of 255 is given as a fraction.
                    ui.Borders[0].color = new Color(oldColor.r, oldColor.g, oldColor.b, 130f / 255f);

                    /* First, drawing the edges for all 45 degrees rotations (corners) */

                    //Corner - Left Upwards
                    bool isCornerLeftUp = false;
                    // These flags record which piece lands in each corner slot. The edge strips
                    // further down read them to choose length and offset, so all corner slots must
                    // be settled before any strip.
                    bool isCornerRightUp = false;
                    bool isCornerRightDown = false;
                    bool isCornerLeftDown = false;

                    // Side half pieces: the diagonal is playable, the left or right neighbour is
                    // available and the top or bottom one is not.
                    bool isLeftHalfUp = false;
                    bool isRightHalfUp = false;
                    bool isRightHalfDown = false;
                    bool isLeftHalfDown = false;

                    // The top and bottom half pieces are the reverse, with the top or bottom
                    // neighbour available and the side one not; the flags ending in Up or Down
                    // after Right or Left mark an inner corner, where both sides are available but
                    // the diagonal is not.
                    bool isTopHalfRight = false;
                    bool isTopHalfRightUp = false;
                    bool isTopHalfLeftUp = false;
                    bool isTopHalfLeft = false;
                    bool isBottomHalfRight = false;
                    bool isBottomHalfRightDown = false;
                    bool isBottomHalfLeftDown = false;
                    bool isBottomHalfLeft = false;

                    // An outer corner needs both sides and the diagonal between them available,
                    // e.g. Blocking to the left, above-left and above; it uses borderSprites[1] at
                    // unit scale.
                    if (isLeftAvailable && isTopLeftAvailable && isTopAvailable)
                    {
                        isCornerLeftUp = true;
                        ui.Borders[6].sprite = borderSprites[1];
                        // All four outer corners sit at (±0.471, ±0.5144) in the cell's local
                        // space; only the signs differ.
                        ui.Borders[6].transform.localPosition = new Vector3(-0.471f, 0.5144f);
                        ui.Borders[6].transform.localRotation = Quaternion.Euler(0, 180, 0);
                        // Scale is set only by the outer corners; the transition pieces below
                        // leave the slot's scale as they find it.
                        ui.Borders[6].transform.localScale = Vector3.one;
                    }

                    //Corner - Upwards Right
                    if (isTopAvailable && isTopRightAvailable && isRightAvailable)
                    {
                        isCornerRightUp = true;
                        ui.Borders[8].sprite = borderSprites[1];
                        ui.Borders[8].transform.localPosition = new Vector3(0.471f, 0.5144f);
                        // Top-right is the unrotated corner; top-left and bottom-right mirror it
                        // about y and x, and bottom-left turns it 180° about z.
                        ui.Borders[8].transform.localRotation = Quaternion.Euler(0, 0, 0);
                        ui.Borders[8].transform.localScale = Vector3.one;
                    }

                    //Corner - Right Downwards
                    if (isRightAvailable && isBottomRightAvailable && isBottomAvailable)
                    {
                        isCornerRightDown = true;
                        ui.Borders[3].sprite = borderSprites[1];
                        ui.Borders[3].transform.localPosition = new Vector3(0.471f, -0.5144f);
                        ui.Borders[3].transform.localRotation = Quaternion.Euler(180, 0, 0);
                        ui.Borders[3].transform.localScale = Vector3.one;
                    }

                    //Corner - Downwards Left
                    if (isBottomAvailable && isBottomLeftAvailable && isLeftAvailable)
                    {
                        isCornerLeftDown = true;
                        ui.Borders[1].sprite = borderSprites[1];
                        ui.Borders[1].transform.localPosition = new Vector3(-0.471f, -0.5144f);
                        ui.Borders[1].transform.localRotation = Quaternion.Euler(0, 0, 180);
                        ui.Borders[1].transform.localScale = Vector3.one;
                    }

                    /* Drawing transitioning corners */

                    //Left upwards crest (Upwards curve)
                    if (!isTopLeftAvailable)
                    {
                        // A playable diagonal gets a transition piece instead of a corner:
                        // borderSprites[5] when only the top side is available, [6] when only the
                        // left side is, [2] when both are; with neither side available the slot
                        // stays empty.
                        if (!isLeftAvailable && isTopAvailable)
                        {
                            // Example: left and top-left playable, above Blocking: a half piece
                            // placed just left of the top strip at (-0.357, 0.615).
                            isTopHalfLeft = true;
                            ui.Borders[6].sprite = borderSprites[5];
                            ui.Borders[6].transform.localPosition = new Vector3(-0.357f, 0.615f);
                            ui.Borders[6].transform.localRotation = Quaternion.Euler(0, 0, 180);
                        }
                        else if (isLeftAvailable && !isTopAvailable)
                        {
                            isLeftHalfUp = true;
                            ui.Borders[6].sprite = borderSprites[6];
                            ui.Borders[6].transform.localPosition = new Vector3(-0.5573f, 0.28f);
                            ui.Borders[6].transform.localRotation = Quaternion.Euler(0, 0, 0);
                        }
                        else if (isLeftAvailable)
                        {
                            // Reached only with both sides available, giving the inner corner from
                            // borderSprites[2].
                            if (isTopAvailable)
                            {
                                isTopHalfLeftUp = true;
                                ui.Borders[6].sprite = borderSprites[2];
                                ui.Borders[6].transform.localPosition = new Vector3(-0.357f, 0.686f);
                                ui.Borders[6].transform.localRotation = Quaternion.Euler(180, 180, 0);
                            }
                        }
                    }

                    //Upwards right crest (Upwards curve)
                    if (!isTopRightAvailable)
                    {
                        // Mirror of the top-left case about y: the same three sprites at positive
                        // x, 0.357 or 0.5573.
                        if (!isRightAvailable && isTopAvailable)
                        {
                            isTopHalfRight = true;
                            ui.Borders[8].sprite = borderSprites[5];
                            ui.Borders[8].transform.localPosition = new Vector3(0.357f, 0.615f);
                            ui.Borders[8].transform.localRotation = Quaternion.Euler(0, 180, 180);
                        }
                        else if (isRightAvailable && !isTopAvailable)
                        {
                            // Right side available, top playable: borderSprites[6] at the upper
                            // end of the right edge, (0.5573, 0.28).
                            isRightHalfUp = true;
                            ui.Borders[8].sprite = borderSprites[6];
                            ui.Borders[8].transform.localPosition = new Vector3(0.5573f, 0.28f);
                            ui.Borders[8].transform.localRotation = Quaternion.Euler(0, 180, 0);
                        }
                        else if (isRightAvailable)
                        {
                            if (isTopAvailable)
                            {
                                isTopHalfRightUp = true;
                                ui.Borders[8].sprite = borderSprites[2];
                                ui.Borders[8].transform.localPosition = new Vector3(0.357f, 0.686f);
                                ui.Borders[8].transform.localRotation = Quaternion.Euler(180, 0, 0);
                            }
                        }
                    }

                    //Right Downwards crest (Upwards curve)
                    if (!isBottomRightAvailable)
                    {
                        if (!isRightAvailable && isBottomAvailable)
                        {
                            // The curve is drawn unturned, so a corner's turn from an earlier call
                            // does not stay on the slot.
                            isBottomHalfRight = true;
                            ui.Borders[3].sprite = borderSprites[5];
                            ui.Borders[3].transform.localPosition = new Vector3(0.357f, -0.615f);
                            ui.Borders[3].transform.localRotation = Quaternion.Euler(0, 0, 0);
                        }
                        else if (isRightAvailable && !isBottomAvailable)
                        {
                            // Right available, bottom playable: the vertical half piece at the
                            // lower end of the right edge.
                            isRightHalfDown = true;
                            ui.Borders[3].sprite = borderSprites[6];
                            ui.Borders[3].transform.localPosition = new Vector3(0.5573f, -0.28f);
                            ui.Borders[3].transform.localRotation = Quaternion.Euler(0, 0, 180);
                        }
                        else if (isRightAvailable)
                        {
                            if (isBottomAvailable)
                            {
                                // Inner corner at bottom-right, drawn unrotated like the half
                                // piece above.
                                isBottomHalfRightDown = true;
                                ui.Borders[3].sprite = borderSprites[2];
                                ui.Borders[3].transform.localPosition = new Vector3(0.357f, -0.686f);
                                ui.Borders[3].transform.localRotation = Quaternion.Euler(0, 0, 0);
                            }
                        }
                    }

                    //Downwards Left crest (Upwards curve)
                    if (!isBottomLeftAvailable)
                    {
                        if (!isLeftAvailable && isBottomAvailable)
                        {
                            isBottomHalfLeft = true;
                            ui.Borders[1].sprite = borderSprites[5];
                            ui.Borders[1].transform.localPosition = new Vector3(-0.357f, -0.615f);
                            ui.Borders[1].transform.localRotation = Quaternion.Euler(0, 180, 0);
                        }
                        else if (isLeftAvailable && !isBottomAvailable)
                        {
                            isLeftHalfDown = true;
                            ui.Borders[1].sprite = borderSprites[6];
                            ui.Borders[1].transform.localPosition = new Vector3(-0.5573f, -0.28f);
                            ui.Borders[1].transform.localRotation = Quaternion.Euler(0, 180, 180);
                        }
                        else if (isBottomAvailable)
                        {
                            if (isLeftAvailable)
                            {
                                isBottomHalfLeftDown = true;
                                ui.Borders[1].sprite = borderSprites[2];
                                ui.Borders[1].transform.localPosition = new Vector3(-0.357f, -0.686f);
                                ui.Borders[1].transform.localRotation = Quaternion.Euler(0, 180, 0);
                            }
                        }
                    }

                    //Bottom side

                    {
                        // The bottom strip is borderSprites[4] turned 180° about z and stretched
                        // along x to meet what sits in slots 1 and 3.
                        if (isBottomAvailable)
                        {
                            ui.Borders[2].sprite = borderSprites[4];
                            ui.Borders[2].transform.localRotation = Quaternion.Euler(0, 0, 180);
                            // Width by how each end is closed: two outer corners 2.1; a half piece
                            // with a half or inner piece 1.36; an outer corner with a half or
                            // inner piece 1.73, moved 0.0567 toward the corner; an outer corner or
                            // half piece against an open end (diagonal available, side playable)
                            // 2.635 or 2.27, moved 0.086 or 0.143 toward the open end; both ends
                            // open 3.1795. If no case matches, position and scale stay as the
                            // transform already had them.
                            if (isCornerRightDown && isCornerLeftDown)
                            {
                                ui.Borders[2].transform.localPosition = new Vector3(0, -0.6f);
                                ui.Borders[2].transform.localScale = new Vector3(2.1f, 1, 1);
                            }
                            else if (isBottomHalfRight && isBottomHalfLeft
                                     || isBottomHalfRight && isBottomHalfLeftDown
                                     || isBottomHalfLeft && isBottomHalfRightDown)
                            {
                                ui.Borders[2].transform.localPosition = new Vector3(0, -0.6f);
                                ui.Borders[2].transform.localScale = new Vector3(1.36f, 1, 1);
                            }
                            else if (isCornerLeftDown && (isBottomHalfRight || isBottomHalfRightDown))
                            {
                                // Example: Blocking left, below-left and below gives an outer
                                // corner at bottom-left; with right and below-right playable,
                                // isBottomHalfRight is set, so the strip is 1.73 wide at x
                                // -0.0567.
                                ui.Borders[2].transform.localPosition = new Vector3(-0.0567f, -0.6f);
                                ui.Borders[2].transform.localScale = new Vector3(1.73f, 1, 1);
                            }
                            else if (isCornerRightDown && (isBottomHalfLeft || isBottomHalfLeftDown))
                            {
                                ui.Borders[2].transform.localPosition = new Vector3(0.0567f, -0.6f);
                                ui.Borders[2].transform.localScale = new Vector3(1.73f, 1, 1);
                            }
                            else if (isCornerLeftDown && isBottomRightAvailable && !isRightAvailable)
                            {
                                ui.Borders[2].transform.localPosition = new Vector3(0.086f, -0.6f);
                                ui.Borders[2].transform.localScale = new Vector3(2.635f, 1, 1);
                            }
                            else if (isCornerRightDown && isBottomLeftAvailable && !isLeftAvailable)
                            {
                                ui.Borders[2].transform.localPosition = new Vector3(-0.086f, -0.6f);
                                ui.Borders[2].transform.localScale = new Vector3(2.635f, 1, 1);
                            }
                            else if (isBottomHalfLeft && isBottomRightAvailable && !isRightAvailable)
                            {
                                // Example: left and below-left playable with Blocking below sets
                                // isBottomHalfLeft; with the right playable and below-right
                                // Blocking, the strip widens to 2.27 and moves 0.143 right.
                                ui.Borders[2].transform.localPosition = new Vector3(0.143f, -0.6f);
                                ui.Borders[2].transform.localScale = new Vector3(2.27f, 1, 1);
                            }
                            else if (isBottomHalfRight && isBottomLeftAvailable && !isLeftAvailable)
                            {
                                ui.Borders[2].transform.localPosition = new Vector3(-0.143f, -0.6f);
                                ui.Borders[2].transform.localScale = new Vector3(2.27f, 1, 1);
                            }
                            else if (isBottomLeftAvailable)
                            {
                                // Both ends open: left and right playable, both lower diagonals
                                // available.
                                if (isBottomRightAvailable && !isLeftAvailable && !isRightAvailable)
                                {
                                    ui.Borders[2].transform.localPosition = new Vector3(0f, -0.6f);
                                    ui.Borders[2].transform.localScale = new Vector3(3.1795f, 1, 1);
                                }
                            }
                        }
                    }

                    //Upper side
                    {
                        if (isTopAvailable)
                        {
                            // The top strip repeats the bottom strip's widths and shifts at y
                            // +0.6, without the turn. Its cases come in another order, which
                            // changes nothing, because an outer corner and a half piece never
                            // share a slot.
                            ui.Borders[7].sprite = borderSprites[4];
                            if (isCornerLeftUp && isCornerRightUp)
                            {
                                ui.Borders[7].transform.localPosition = new Vector3(0, 0.6f);
                                ui.Borders[7].transform.localScale = new Vector3(2.1f, 1, 1);
                            }
                            else if (isCornerLeftUp && (isTopHalfRight || isTopHalfRightUp))
                            {
                                ui.Borders[7].transform.localPosition = new Vector3(-0.0567f, 0.6f);
                                ui.Borders[7].transform.localScale = new Vector3(1.73f, 1, 1);
                            }
                            else if (isCornerRightUp && (isTopHalfLeft || isTopHalfLeftUp))
                            {
                                ui.Borders[7].transform.localPosition = new Vector3(0.0567f, 0.6f);
                                ui.Borders[7].transform.localScale = new Vector3(1.73f, 1, 1);
                            }
                            else if (isTopHalfRight && isTopHalfLeft
                                     || isTopHalfRight && isTopHalfLeftUp
                                     || isTopHalfLeft && isTopHalfRightUp)
                            {
                                ui.Borders[7].transform.localPosition = new Vector3(0, 0.6f);
                                ui.Borders[7].transform.localScale = new Vector3(1.36f, 1, 1);
                            }
                            else if (isCornerLeftUp && isTopRightAvailable && !isRightAvailable)
                            {
                                ui.Borders[7].transform.localPosition = new Vector3(0.086f, 0.6f);
                                ui.Borders[7].transform.localScale = new Vector3(2.635f, 1, 1);
                            }
                            else if (isCornerRightUp && isTopLeftAvailable && !isLeftAvailable)
                            {
                                ui.Borders[7].transform.localPosition = new Vector3(-0.086f, 0.6f);
                                ui.Borders[7].transform.localScale = new Vector3(2.635f, 1, 1);
                            }
                            else if (isTopHalfLeft && isTopRightAvailable && !isRightAvailable)
                            {
                                ui.Borders[7].transform.localPosition = new Vector3(0.143f, 0.6f);
                                ui.Borders[7].transform.localScale = new Vector3(2.27f, 1, 1);
                            }
                            else if (isTopHalfRight && isTopLeftAvailable && !isLeftAvailable)
                            {
                                ui.Borders[7].transform.localPosition = new Vector3(-0.143f, 0.6f);
                                ui.Borders[7].transform.localScale = new Vector3(2.27f, 1, 1);
                            }
                            else if (isTopLeftAvailable)
                            {
                                if (isTopRightAvailable && !isLeftAvailable && !isRightAvailable)
                                {
                                    ui.Borders[7].transform.localPosition = new Vector3(0f, 0.6f);
                                    ui.Borders[7].transform.localScale = new Vector3(3.1795f, 1, 1);
                                }
                            }
                        }
                    }

                    /* Second, drawing remaining border lines */

                    /* Left and right */

                    {
                        if (isLeftAvailable)
                        {
                            // The left strip is borderSprites[3] turned 180° about z at x -0.557,
                            // stretched along y: 1.92 between two outer corners or two half
                            // pieces, 1.36 between a corner and a half piece moved 0.095 toward
                            // the corner, 2.427 or 1.9 with one open end moved toward it, 2.94
                            // with both ends open.
                            ui.Borders[4].sprite = borderSprites[3];
                            ui.Borders[4].transform.localRotation = Quaternion.Euler(0, 0, 180);

                            if (isCornerLeftUp && isCornerLeftDown
                                || isLeftHalfUp && isLeftHalfDown)
                            {
                                ui.Borders[4].transform.localPosition = new Vector3(-0.557f, 0);
                                ui.Borders[4].transform.localScale = new Vector3(1.0f, 1.92f, 1.0f);
                            }
                            else if (isCornerLeftUp && isLeftHalfDown || isBottomHalfLeftDown)
                            {
                                ui.Borders[4].transform.localPosition = new Vector3(-0.557f, 0.095f);
                                ui.Borders[4].transform.localScale = new Vector3(1.0f, 1.36f, 1.0f);
                            }
                            else if (isCornerLeftDown && isLeftHalfUp)
                            {
                                ui.Borders[4].transform.localPosition = new Vector3(-0.557f, -0.095f);
                                ui.Borders[4].transform.localScale = new Vector3(1.0f, 1.36f, 1.0f);
                            }
                            else if (isCornerLeftUp && isBottomLeftAvailable && !isBottomAvailable)
                            {
                                // Example: Blocking left, above-left and above sets the top-left
                                // corner; with below-left Blocking and below playable, the strip
                                // lengthens to 2.427 and drops 0.085.
                                ui.Borders[4].transform.localPosition = new Vector3(-0.557f, -0.085f);
                                ui.Borders[4].transform.localScale = new Vector3(1.0f, 2.427f, 1.0f);
                            }
                            else if (isCornerLeftDown && isTopLeftAvailable && !isTopAvailable)
                            {
                                ui.Borders[4].transform.localPosition = new Vector3(-0.557f, 0.085f);
                                ui.Borders[4].transform.localScale = new Vector3(1.0f, 2.427f, 1.0f);
                            }
                            else if (isLeftHalfDown && isTopLeftAvailable && !isTopAvailable)
                            {
                                ui.Borders[4].transform.localPosition = new Vector3(-0.557f, 0.181f);
                                ui.Borders[4].transform.localScale = new Vector3(1.0f, 1.9f, 1.0f);
                            }
                            else if (isLeftHalfUp && isBottomLeftAvailable && !isBottomAvailable)
                            {
                                ui.Borders[4].transform.localPosition = new Vector3(-0.557f, -0.181f);
                                ui.Borders[4].transform.localScale = new Vector3(1.0f, 1.9f, 1.0f);
                            }
                            else if (isBottomLeftAvailable)
                            {
                                if (isTopLeftAvailable && !isBottomAvailable && !isTopAvailable)
                                {
                                    ui.Borders[4].transform.localPosition = new Vector3(-0.557f, 0f);
                                    ui.Borders[4].transform.localScale = new Vector3(1.0f, 2.94f, 1.0f);
                                }
                            }
                        }


                        if (isRightAvailable)
                        {
                            // Mirror of the left strip at x +0.557 with the same lengths and
                            // offsets; no rotation is set for it here.
                            ui.Borders[5].sprite = borderSprites[3];

                            if (isCornerRightUp && isCornerRightDown
                                || isRightHalfUp && isRightHalfDown)
                            {
                                ui.Borders[5].transform.localPosition = new Vector3(0.557f, 0);
                                ui.Borders[5].transform.localScale = new Vector3(1.0f, 1.92f, 1.0f);
                            }
                            else if (isCornerRightUp && isRightHalfDown || isBottomHalfRightDown)
                            {
                                ui.Borders[5].transform.localPosition = new Vector3(0.557f, 0.095f);
                                ui.Borders[5].transform.localScale = new Vector3(1.0f, 1.36f, 1.0f);
                            }
                            else if (isCornerRightDown && isRightHalfUp)
                            {
                                ui.Borders[5].transform.localPosition = new Vector3(0.557f, -0.095f);
                                ui.Borders[5].transform.localScale = new Vector3(1.0f, 1.36f, 1.0f);
                            }
                            else if (isCornerRightUp && isBottomRightAvailable && !isBottomAvailable)
                            {
                                ui.Borders[5].transform.localPosition = new Vector3(0.557f, -0.085f);
                                ui.Borders[5].transform.localScale = new Vector3(1.0f, 2.427f, 1.0f);
                            }
                            else if (isCornerRightDown && isTopRightAvailable && !isTopAvailable)
                            {
                                ui.Borders[5].transform.localPosition = new Vector3(0.557f, 0.085f);
                                ui.Borders[5].transform.localScale = new Vector3(1.0f, 2.427f, 1.0f);
                            }
                            else if (isRightHalfDown && isTopRightAvailable && !isTopAvailable)
                            {
                                ui.Borders[5].transform.localPosition = new Vector3(0.557f, 0.181f);
                                ui.Borders[5].transform.localScale = new Vector3(1.0f, 1.9f, 1.0f);
                            }
                            else if (isRightHalfUp && isBottomRightAvailable && !isBottomAvailable)
                            {
                                ui.Borders[5].transform.localPosition = new Vector3(0.557f, -0.181f);
                                ui.Borders[5].transform.localScale = new Vector3(1.0f, 1.9f, 1.0f);
                            }
                            else if (isRightAvailable)
                            {
                                // Both right diagonals available with top and bottom playable:
                                // both ends open, full length 2.94.
                                if (isBottomRightAvailable)
                                {
                                    if (isTopRightAvailable && !isBottomAvailable && !isTopAvailable)
                                    {
                                        ui.Borders[5].sprite = borderSprites[3];

                                        ui.Borders[5].transform.localPosition = new Vector3(0.557f, 0f);
                                        ui.Borders[5].transform.localScale = new Vector3(1.0f, 2.94f, 1.0f);
                                    }
                                }
                            }
                        }
                    }

                    // Enables a slot only if it now holds a sprite, so cleared slots and those no
                    // case filled stay hidden.
                    foreach (SpriteRenderer t in ui.Borders)
                    {
                        if (t && t.sprite)
                        {
                            t.enabled = true;
                        }
                        else
                        {
                            t.enabled = false;
                        }
                    }
                }
            }
        }
    }
}
