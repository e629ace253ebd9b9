/*
 * Builds a Level from a JSON map exported by the Tiled editor and parsed with SimpleJSON.
 * LoadLevel reads the top-level properties first. Each known key becomes a goal, star threshold,
 * image name or mode flag on the Level, and any unknown key throws. It then resolves the layers:
 * "group…" and "hat…" layers become block groups and hat items, the "grid" layer gives the board
 * size and one BlockSpace per cell from its tile ids, the "portal" layer marks and pairs teleport
 * cells, and the "negative" layers add waffle or cinnamon effects to the cells already built. Tile
 * ids are turned into BlockType and NegativeEffect values by fixed switch tables, and the static
 * property index map is built once and shared by every instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using UnityEngine;
using System.Linq;

using WelleVo.Lorlabex.Core.Exceptions;
using WelleVo.Lorlabex.Core.GroupConditions;
using WelleVo.Lorlabex.Core.GameStatus;
using WelleVo.Utils;
using Calvitec.MatchEngine.Libs.SimpleJSON;
using WelleVo.Lorlabex;
using WelleVo.Lorlabex.Core;

namespace WelleVo.Lorlabex.Core.TiledFactory
{
    /// <summary>
    /// Factory class for loading a level exported from the Tiled map editor in json format.
    /// The json is read by SimpleJSON.
    /// </summary>
    public class TiledExportLevelFactory : LevelFactory
    {
        /// <summary>
        /// Maps each top-level property key to a case number in the switch of
        /// InitializeLorlabexLevelProperties. Several keys share a number so aliases take the same
        /// path, e.g. "toyGoal" and "toyGoal1" both give 4 and "brownieGoal" and "bowlingGoal" both
        /// give 19. It is static, so it is built on the first property read by any instance and
        /// reused afterwards; adding the same key twice would make Dictionary.Add throw during that
        /// first build.
        /// </summary>
        private static Dictionary<string, int> propertyIndexMap;

        public TiledExportLevelFactory()
        {

        }

        /// <summary>
        /// Creates the Level and its Board before parsing so the layer code has a board to hang the
        /// grid, groups and hat bag on. Properties are read before the layers, and both steps throw
        /// GameException on keys they do not know; nothing is caught here, so a failed load returns
        /// no level.
        /// </summary>
        protected override Level LoadLevel(string representation)
        {
            Level level = new Level();
            level.CurrentBoard = new Board(level);

            // The text is parsed once, and the same tree is handed to the property step and the
            // layer step.
            JSONNode levelRepresentation = JSON.Parse(representation);

            InitializeLorlabexLevelProperties(level, levelRepresentation);
            InitializeLorlabexBlockSpaceGrid(level, ref levelRepresentation);

            return level;
        }

        /// <summary>
        /// Resolves all named layers from the layer array before building anything. Group and hat
        /// layers are processed first because the groups dictionary is passed to every cell's
        /// creation. Then the grid size is validated, the grid is attached to the board, and only
        /// after that are cells, portals and negative effects filled in.
        /// </summary>
        private void InitializeLorlabexBlockSpaceGrid(Level level, ref JSONNode levelRepresentation)
        {
            JSONNode layers = levelRepresentation["layers"];

            JSONNode gridLayer = GetGridLayer(layers);
            JSONNode[] negativeItemsLayers = GetNegativeLayers(layers);
            JSONNode portalLayer = GetPortalLayer(layers);

            // PopulateGroupLayers always replaces this with a new ListDictionary keyed by group
            // layer name, so the null start value is never read.
            IDictionary groups = null;
            PopulateGroupLayers(layers, level, out groups);

            // Width and height stay null when the key is absent, which a plain ReadInt could not
            // tell apart from a real 0. The check below turns either absence into a GameException
            // whose message shows both values, e.g. "_grid:,10" when only the width is missing.
            int? gridX = gridLayer["width"] == null ? (int?)null : ReadInt(gridLayer["width"]);
            int? gridY = gridLayer["height"] == null ? (int?)null : ReadInt(gridLayer["height"]);

            if (!gridX.HasValue || !gridY.HasValue)
            {
                throw new GameException("Width or height can not be read for _grid:" + gridX + "," + gridY);
            }

            BlockSpaceGrid grid = new BlockSpaceGrid(level.CurrentBoard, gridX.Value, gridY.Value);
            level.CurrentBoard.CurrentBlockSpaceGrid = grid;

            level.BlockGroups = new BlockGroups(groups);
            level.VariantId = (string)levelRepresentation["x_variant_id"];

            // Cells are populated last, once the board holds the grid and the level holds its
            // groups and variant id.
            PopulateBlockSpaceGrid(grid, gridLayer, groups, negativeItemsLayers, portalLayer);
        }

        /// <summary>
        /// Applies one overlay effect to an existing cell. Waffle and Waffle2 set the waffle layer
        /// count to 1 or 2, overwriting any earlier count, so when two negative layers cover the
        /// same cell the later layer in the order negative, negative1, negative2 wins. Cinnamon
        /// marks only the block in the cell and is ignored on a cell without one; None and any
        /// other value leave the cell untouched.
        /// </summary>
        private void ApplyNegativeEffectToBlock(NegativeEffect negativeEffect, BlockSpace blockSpace, Level level)
        {
            switch (negativeEffect)
            {
                case NegativeEffect.Waffle:
                    blockSpace.WaffleLayerCount = 1;
                    break;
                case NegativeEffect.Waffle2:
                    blockSpace.WaffleLayerCount = 2;
                    break;
                case NegativeEffect.Cinnamon:
                    if (!blockSpace.HasBlock())
                    {
                        break;
                    }
                    blockSpace.CurrentBlock.SetCinnamonned();
                    break;
            }
        }

        /// <summary>
        /// Walks the map's top-level properties and writes each one to the Level through the shared
        /// index map. Every matched case ends its iteration with continue, so reaching the throw
        /// after the switch means the key is null or not in the map; one unknown property aborts
        /// the whole load. ReadInt and ReadString give 0 or null for a null node instead of
        /// failing.
        /// </summary>
        private void InitializeLorlabexLevelProperties(Level level, JSONNode levelRepresentation)
        {
            JSONNode properties = levelRepresentation["properties"];
            foreach (KeyValuePair kvp in properties.KeyValuePairs)
            {
                JSONNode value = kvp.Value;
                string key = kvp.Key;
                // A null key skips the lookup and goes straight to the throw at the end of the
                // loop body.
                if (key != null)
                {
                    int propertyIndex;
                    if (propertyIndexMap == null)
                    {
                        // The capacity of 83 equals the number of keys added below. Lookups are
                        // ordinal and case-sensitive, which is why spellings differing only in
                        // case, such as "beachBallGoal" and "beachballGoal", are listed
                        // separately.
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(83);
                        dictionary.Add("ground", 0);
                        dictionary.Add("background", 1);
                        // The charge keys, including chargeColumnBlaster added further down, all
                        // map to 2, which the switch accepts without reading the value.
                        dictionary.Add("chargeVacuum", 2);
                        dictionary.Add("chargeTnt", 2);
                        dictionary.Add("chargeBucket", 2);
                        dictionary.Add("chargeRotor", 2);
                        dictionary.Add("fullColumnBlaster", 3);
                        dictionary.Add("fullVacuum", 3);
                        dictionary.Add("toyGoal1", 4);
                        dictionary.Add("toyGoal", 4);
                        dictionary.Add("toyGoal2", 5);
                        dictionary.Add("toyGoal3", 6);
                        dictionary.Add("toyGoal4", 7);
                        dictionary.Add("toyGoal5", 8);
                        dictionary.Add("toyGoal6", 9);
                        dictionary.Add("toyGoal7", 10);
                        dictionary.Add("toyGoal8", 11);
                        dictionary.Add("toyGoalMk", 12);
                        dictionary.Add("percentGoal", 13);
                        dictionary.Add("scoreGoal", 14);
                        dictionary.Add("timeMode", 15);
                        dictionary.Add("iceGoal", 16);
                        dictionary.Add("eggGoal", 17);
                        dictionary.Add("pumpkinGoal", 18);
                        dictionary.Add("brownieGoal", 19);
                        dictionary.Add("bowlingGoal", 19);
                        dictionary.Add("donutGoal", 20);
                        dictionary.Add("beachBallGoal", 20);
                        dictionary.Add("beachballGoal", 20);
                        dictionary.Add("bubbleGoal", 21);
                        dictionary.Add("waffleGoal", 21);
                        dictionary.Add("colorLegoGoal", 22);
                        dictionary.Add("colorbrickGoal", 22);
                        dictionary.Add("chocolateGoal", 23);
                        dictionary.Add("brickGoal", 23);
                        dictionary.Add("yellowLegoGoal", 24);
                        dictionary.Add("redLegoGoal", 25);
                        dictionary.Add("blueLegoGoal", 26);
                        dictionary.Add("purpleLegoGoal", 27);
                        dictionary.Add("orangeLegoGoal", 28);
                        dictionary.Add("greenLegoGoal", 29);
                        dictionary.Add("cinnamonGoal", 30);
                        dictionary.Add("cageGoal", 30);
                        dictionary.Add("moveBombGoal", 31);
                        dictionary.Add("timeBlockGoal", 32);
                        dictionary.Add("blueCubeGoal", 33);
                        dictionary.Add("redCubeGoal", 34);
                        dictionary.Add("greenCubeGoal", 35);
                        dictionary.Add("yellowCubeGoal", 36);
                        dictionary.Add("purpleCubeGoal", 37);
                        dictionary.Add("orangeCubeGoal", 38);
                        dictionary.Add("rotorGoal", 39);
                        dictionary.Add("tntGoal", 40);
                        dictionary.Add("bucketGoal", 41);
                        dictionary.Add("puzzleGoal", 41);
                        dictionary.Add("rockGoal", 42);
                        dictionary.Add("piggyGoal", 42);
                        dictionary.Add("pinWheelGoal", 43);
                        dictionary.Add("pinwheelGoal", 43);
                        dictionary.Add("magicHatGoal", 44);
                        dictionary.Add("hatGoal", 44);
                        dictionary.Add("giftGoal", 45);
                        dictionary.Add("bigwinGoal", 46);
                        dictionary.Add("timeupGoal", 47);
                        dictionary.Add("toastGoal", 48);
                        dictionary.Add("stage", 49);
                        dictionary.Add("throw", 50);
                        dictionary.Add("maxMoves", 51);
                        dictionary.Add("timeToComplete", 52);
                        dictionary.Add("star1", 53);
                        dictionary.Add("star2", 54);
                        dictionary.Add("star3", 55);
                        dictionary.Add("chargeColumnBlaster", 2);
                        dictionary.Add("star4", 56);
                        dictionary.Add("scrollDown", 57);
                        dictionary.Add("levelName", 58);
                        dictionary.Add("blueCCCGoal", 59);
                        dictionary.Add("redCCCGoal", 60);
                        dictionary.Add("greenCCCGoal", 61);
                        dictionary.Add("yellowCCCGoal", 62);
                        dictionary.Add("purpleCCCGoal", 63);
                        dictionary.Add("orangeCCCGoal", 64);
                        dictionary.Add("candyjarGoal", 65);
                        propertyIndexMap = dictionary;
                    }
                    // Keys absent from the map skip the switch and fall through to the throw.
                    if (propertyIndexMap.TryGetValue(key, out propertyIndex))
                    {
                        switch (propertyIndex)
                        {
                            case 0:
                                level.GroundImageName = ReadString(value);
                                continue;
                            case 1:
                                level.BackgroundImageName = ReadString(value);
                                continue;
                            // Case 2 accepts the charge keys and discards their values.
                            case 2:
                                continue;
                            case 3:
                                // Only the exact text "yes" sets the flag; any other text,
                                // including "Yes" or "true", reads as false.
                                level.FullColumnBlaster = ReadBoolean("yes", value);
                                continue;
                            case 4:
                                // The pairing of key and ToyGoal member is fixed here, not by the
                                // digit in the key: index 4 (toyGoal, toyGoal1) fills ToyGoal3, 5
                                // (toyGoal2) fills ToyGoal4, 6 (toyGoal3) fills ToyGoal1 and 7
                                // (toyGoal4) fills ToyGoal2, while toyGoal5 to toyGoal8 map
                                // straight through to ToyGoal5 to ToyGoal8.
                                level.ToyGoals[ToyGoal.ToyGoal3] = ReadInt(value);
                                continue;
                            case 5:
                                level.ToyGoals[ToyGoal.ToyGoal4] = ReadInt(value);
                                continue;
                            case 6:
                                level.ToyGoals[ToyGoal.ToyGoal1] = ReadInt(value);
                                continue;
                            case 7:
                                level.ToyGoals[ToyGoal.ToyGoal2] = ReadInt(value);
                                continue;
                            case 8:
                                level.ToyGoals[ToyGoal.ToyGoal5] = ReadInt(value);
                                continue;
                            case 9:
                                level.ToyGoals[ToyGoal.ToyGoal6] = ReadInt(value);
                                continue;
                            case 10:
                                level.ToyGoals[ToyGoal.ToyGoal7] = ReadInt(value);
                                continue;
                            case 11:
                                level.ToyGoals[ToyGoal.ToyGoal8] = ReadInt(value);
                                continue;
                            case 12:
                                level.ToyGoals[ToyGoal.ToyGoalMk] = ReadInt(value);
                                continue;
                            case 13:
						    	// PercentGoal and the other SInt fields receive the int from
						    	// ReadInt cast to SInt; a null node gives 0.
						    	level.PercentGoal = (SInt)ReadInt(value);
                                continue;
							case 14:
								level.ScoreGoal = (SInt)ReadInt(value);
                                continue;
                            case 15:
                                level.IsTimeMode = ReadBoolean("yes", value);
                                continue;
                            case 16:
                                // The ice goal is always set to 0, whatever value the map gives.
                                level.CollectGoals[CollectGoal.Ice] = 0;
                                continue;
                            case 17:
                                level.CollectGoals[CollectGoal.EasterEgg] = ReadInt(value);
                                continue;
                            case 18:
                                level.CollectGoals[CollectGoal.Pumpkin] = ReadInt(value);
                                continue;
                            // Keys that share a case number, such as brownieGoal and bowlingGoal
                            // for 19, both write the same Bowling entry, so a map carrying both
                            // sets it twice in property order.
                            case 19:
                                level.CollectGoals[CollectGoal.Bowling] = ReadInt(value);
                                continue;
                            case 20:
                                level.CollectGoals[CollectGoal.BeachBall] = ReadInt(value);
                                continue;
                            case 21:
                                level.CollectGoals[CollectGoal.Waffle] = ReadInt(value);
                                continue;
                            case 22:
                                level.CollectGoals[CollectGoal.ColorLegoBlock] = ReadInt(value);
                                continue;
                            case 23:
                                level.CollectGoals[CollectGoal.Lego] = ReadInt(value);
                                continue;
                            case 24:
                                level.CollectGoals[CollectGoal.YellowLegoBlock] = ReadInt(value);
                                continue;
                            case 25:
                                level.CollectGoals[CollectGoal.RedLegoBlock] = ReadInt(value);
                                continue;
                            case 26:
                                level.CollectGoals[CollectGoal.BlueLegoBlock] = ReadInt(value);
                                continue;
                            case 27:
                                level.CollectGoals[CollectGoal.PurpleLegoBlock] = ReadInt(value);
                                continue;
                            case 28:
                                level.CollectGoals[CollectGoal.OrangeLegoBlock] = ReadInt(value);
                                continue;
                            case 29:
                                level.CollectGoals[CollectGoal.GreenLegoBlock] = ReadInt(value);
                                continue;
                            case 30:
                                level.CollectGoals[CollectGoal.Cinnamon] = ReadInt(value);
                                continue;
                            case 31:
                                level.CollectGoals[CollectGoal.MoveBomb] = ReadInt(value);
                                continue;
                            case 32:
                                level.CollectGoals[CollectGoal.TimeBlock] = ReadInt(value);
                                continue;
                            case 33:
                                level.CollectGoals[CollectGoal.BlueCube] = ReadInt(value);
                                continue;
                            case 34:
                                level.CollectGoals[CollectGoal.RedCube] = ReadInt(value);
                                continue;
                            case 35:
                                level.CollectGoals[CollectGoal.GreeenCube] = ReadInt(value);
                                continue;
                            case 36:
                                level.CollectGoals[CollectGoal.YellowCube] = ReadInt(value);
                                continue;
                            case 37:
                                level.CollectGoals[CollectGoal.PurpleCube] = ReadInt(value);
                                continue;
                            case 38:
                                level.CollectGoals[CollectGoal.OrangeCube] = ReadInt(value);
                                continue;
                            case 39:
                                level.CollectGoals[CollectGoal.Rotor] = ReadInt(value);
                                continue;
                            case 40:
                                level.CollectGoals[CollectGoal.Tnt] = ReadInt(value);
                                continue;
                            case 41:
                                level.CollectGoals[CollectGoal.Bucket] = ReadInt(value);
                                continue;
                            case 42:
                                level.CollectGoals[CollectGoal.Rock] = ReadInt(value);
                                continue;
                            case 43:
                                level.CollectGoals[CollectGoal.PinWheel] = ReadInt(value);
                                continue;
                            case 44:
                                level.CollectGoals[CollectGoal.MagicHat] = ReadInt(value);
                                continue;
                            case 45:
                                level.CollectGoals[CollectGoal.GiftItem] = ReadInt(value);
                                continue;
                            case 46:
                                level.CollectGoals[CollectGoal.BigWinItem] = ReadInt(value);
                                continue;
                            case 47:
                                level.CollectGoals[CollectGoal.TimeUp] = ReadInt(value);
                                continue;
                            case 48:
                                level.CollectGoals[CollectGoal.Toast] = ReadInt(value);
                                continue;
                            case 49:
							    level.StageCount = (SInt)ReadInt(value);
                                continue;
							case 50:
							    level.ThrowCount = (SInt)ReadInt(value);
                                continue;
							case 51:
								level.MoveGoal = (SInt)ReadInt(value);
								continue;
                            case 52:
                                // Setting a time limit also records the starting value, clears
                                // TimeAdded and turns IsThereTimeLimit on, so all four time fields
                                // are set together from this one key.
                                level.TimeToCompleteInSeconds = ReadInt(value);
                                level.InitialTimeToCompleteInSeconds = level.TimeToCompleteInSeconds;
                                level.TimeAdded = 0;
                                level.IsThereTimeLimit = true;
                                continue;
							case 53:
								level.StarOne = (SInt)ReadInt(value);
								continue;
							case 54:
								level.StarTwo = (SInt)ReadInt(value);
								continue;
							case 55:
								level.StarThree = (SInt)ReadInt(value);
								continue;
                            case 56:
                                // StarFour takes the plain int, unlike the three other star
                                // thresholds, which are cast to SInt.
                                level.StarFour = ReadInt(value);
                                continue;
                            case 57:
                                // scrollDown is accepted rather than rejected, but its value is
                                // ignored and only a warning is logged.
                                LogManager.Warning(LogTags.LEVEL, "TiledExportLevelFactory > Deprecated Property scrollDown");
                                continue;
                            case 58:
                                level.LevelName = ReadString(value);
                                continue;

                            case 59:
                                level.CollectGoals[CollectGoal.ColorChangingCubeGoalBlue] = ReadInt(value);
                                continue;
                            case 60:
                                level.CollectGoals[CollectGoal.ColorChangingCubeGoalRed] = ReadInt(value);
                                continue;
                            case 61:
                                level.CollectGoals[CollectGoal.ColorChangingCubeGoalGreen] = ReadInt(value);
                                continue;
                            case 62:
                                level.CollectGoals[CollectGoal.ColorChangingCubeGoalYellow] = ReadInt(value);
                                continue;
                            case 63:
                                level.CollectGoals[CollectGoal.ColorChangingCubeGoalPurple] = ReadInt(value);
                                continue;
                            case 64:
                                level.CollectGoals[CollectGoal.ColorChangingCubeGoalOrange] = ReadInt(value);
                                continue;
                            case 65:
                                level.CollectGoals[CollectGoal.CandyJar] = ReadInt(value);
                                continue;
                        }
                    }
                }
                // Reached only for a null key or a key missing from the map, since every matched
                // case continues the loop.
                throw new GameException(string.Format("Don't know how to read property:{0}", kvp.Key));
            }
        }

        /// <summary>
        /// Fills the grid in three passes. First, one BlockSpace per cell is created from the grid
        /// layer's tile data, marked Normal, given any portal entry from the portal layer and
        /// passed to CreateBlockSpace. Then every entrance is linked to the exit with the same id,
        /// which needs every cell's teleport data already set. Finally the objects of the negative
        /// layers apply their effects to cells that now exist, and cinnamon only acts on a cell
        /// that already has its block.
        /// </summary>
        private void PopulateBlockSpaceGrid(BlockSpaceGrid grid, JSONNode gridLayer, IDictionary groups, JSONNode[] negativeItemsLayers, JSONNode portalLayer)
        {
            Board parentBoard = grid.CurrentBoard;

            int sizeX = grid.XLength;
            int sizeY = grid.YLength;

            // The data array is read row-major with sizeX entries per row, so it must hold at
            // least sizeX times sizeY entries.
            JSONArray blockSpaces = gridLayer["data"].AsArray;

            for (int i = 0; i < sizeX; ++i)
            {
                for (int j = 0; j < sizeY; ++j)
                {
                    // Rows are flipped so j counts upward from the bottom: with sizeX 9 and sizeY
                    // 10, cell (0,0) reads index (10-0-1)*9+0 = 81, the first entry of the last
                    // data row, and cell (0,9) reads index 0.
                    int xyToI = ((sizeY - j - 1) * sizeX) + i;

                    int value = blockSpaces[xyToI].AsInt;

                    BlockSpace blockSpace = new BlockSpace(i, j, grid);
					blockSpace.Type = BlockSpaceType.Normal;
                    grid[i, j] = blockSpace;

                    // For every cell the whole portal object list is scanned, so the cost grows
                    // with the number of cells times the number of portal objects.
                    if (portalLayer != null)
                    {
                        foreach (var child in portalLayer["objects"].Children)
                        {
                            // Object positions are divided by 58 with integer division, and y is
                            // flipped to match the grid: with YLength 10, an object at x 116, y
                            // 464 lands on cell (2,2), since 116/58 = 2 and 10 - 464/58 = 10 - 8 =
                            // 2. Positions outside the grid match no cell and are dropped without
                            // a warning.
                            int x = (child["x"].AsInt / 58);
                            int y = grid.YLength - (child["y"].AsInt / 58);

                            if (i == x && j == y)
                            {
                                // Gids above 180 mark an entrance with InId gid-180 and the rest
                                // mark an exit with OutId gid-160, so gid 183 gives entrance 3 and
                                // gid 163 gives exit 3, which the pairing pass below links. The
                                // break means only the first matching object counts for each cell.
                                int gid = child["gid"].AsInt;

                                if (gid > 180)
                                {
                                    blockSpace.TeleportData.HasIn = true;
                                    blockSpace.TeleportData.InId = gid - 180;
                                }
                                else
                                {
                                    blockSpace.TeleportData.HasOut = true;
                                    blockSpace.TeleportData.OutId = gid - 160;
                                }

                                break;
                            }
                        }
                    }

                    CreateBlockSpace(parentBoard, value, blockSpace, groups);
                }
            }

            // Pairs portals by comparing every cell with every cell. Each entrance whose InId
            // equals an exit's OutId gets that exit as Port, and the exit gets the entrance back.
            // If several exits share an id, the entrance keeps the last one in scan order (x, then
            // y), while each of those exits points back to it.
            for (int i = 0; i < sizeX; i++)
            {
                for (int j = 0; j < sizeY; j++)
                {
                    var sourceItem = grid[i, j];

                    for (int k = 0; k < sizeX; k++)
                    {
                        for (int m = 0; m < sizeY; m++)
                        {
                            var nextItem = grid[k, m];

                            if (sourceItem.TeleportData.HasIn &&
                                nextItem.TeleportData.HasOut &&
                                sourceItem.TeleportData.InId == nextItem.TeleportData.OutId)
                            {
                                sourceItem.TeleportData.Port = nextItem;
                                nextItem.TeleportData.Port = sourceItem;
                            }
                        }
                    }
                }
            }

            // GetNegativeLayers always returns three slots and leaves null for each of negative,
            // negative1 and negative2 that the map lacks, hence the null check.
            foreach (JSONNode negativeItemsLayer in negativeItemsLayers)
            {
                if (negativeItemsLayer != null)
                {
                    foreach (JSONNode blockSpace in negativeItemsLayer["objects"].Children)
                    {
                        // Uses the same coordinate mapping as the portal objects, but here objects
                        // outside the grid are reported with a warning and skipped instead of
                        // being indexed into the grid.
                        int x = (blockSpace["x"].AsInt / 58);
                        int y = grid.YLength - (blockSpace["y"].AsInt / 58);

                        if (x < 0 || x >= grid.XLength || y < 0 || y >= grid.YLength)
                        {
                            LogManager.Warning(LogTags.LEVEL, "TiledExportLevelFactory > Loaded level includes a block out of grid!");
                        }
                        else
                        {
                            // MapNegativeValue turns unknown gids into None, which
                            // ApplyNegativeEffectToBlock ignores, so other tiles on a negative
                            // layer have no effect.
                            ApplyNegativeEffectToBlock(MapNegativeValue(blockSpace["gid"].AsInt), grid[x, y], parentBoard.CurrentLevel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps a tile id to a small index by a fixed table: 102-116 give 1-15 (value minus 101),
        /// 122-128 give 16-22 (value minus 106), 141-146 give 0 and 147 gives 24. Any other id,
        /// e.g. 117, is logged at debug level and also gives 0, so a caller cannot tell it apart
        /// from the 141-146 group.
        /// </summary>
        private int MapDecorValue(int value)
        {
            switch (value)
            {
                case 102:
                    return 1;
                case 103:
                    return 2;
                case 104:
                    return 3;
                case 105:
                    return 4;
                case 106:
                    return 5;
                case 107:
                    return 6;
                case 108:
                    return 7;
                case 109:
                    return 8;
                case 110:
                    return 9;
                case 111:
                    return 10;
                case 112:
                    return 11;
                case 113:
                    return 12;
                case 114:
                    return 13;
                case 115:
                    return 14;
                case 116:
                    return 15;
                case 122:
                    return 16;
                case 123:
                    return 17;
                case 124:
                    return 18;
                case 125:
                    return 19;
                case 126:
                    return 20;
                case 127:
                    return 21;
                case 128:
                    return 22;
                case 141:
                case 142:
                case 143:
                case 144:
                case 145:
                case 146:
                    return 0;
                case 147:
                    return 24;
            }
            LogManager.Debug(LogTags.LEVEL, "TiledExportLevelFactory > Value: " + value);
            return 0;
        }

        /// <summary>
        /// Maps tile ids 161 to 196 onto 1 to 36 (value minus 160), e.g. 170 gives 10; every other
        /// id gives 0 without logging.
        /// </summary>
        private int MapDecorationValue(int value)
        {
            switch (value)
            {
                case 161:
                    return 1;
                case 162:
                    return 2;
                case 163:
                    return 3;
                case 164:
                    return 4;
                case 165:
                    return 5;
                case 166:
                    return 6;
                case 167:
                    return 7;
                case 168:
                    return 8;
                case 169:
                    return 9;
                case 170:
                    return 10;
                case 171:
                    return 11;
                case 172:
                    return 12;
                case 173:
                    return 13;
                case 174:
                    return 14;
                case 175:
                    return 15;
                case 176:
                    return 16;
                case 177:
                    return 17;
                case 178:
                    return 18;
                case 179:
                    return 19;
                case 180:
                    return 20;
                case 181:
                    return 21;
                case 182:
                    return 22;
                case 183:
                    return 23;
                case 184:
                    return 24;
                case 185:
                    return 25;
                case 186:
                    return 26;
                case 187:
                    return 27;
                case 188:
                    return 28;
                case 189:
                    return 29;
                case 190:
                    return 30;
                case 191:
                    return 31;
                case 192:
                    return 32;
                case 193:
                    return 33;
                case 194:
                    return 34;
                case 195:
                    return 35;
                case 196:
                    return 36;
            }
            return 0;
        }

        /// <summary>
        /// Resolves the tile id before building the cell. MapValue runs outside the try, so its
        /// GameException for an unknown id propagates without this log line. Only GameExceptions
        /// raised by InitBlockSpace are logged here with the raw id and then rethrown with throw;,
        /// which keeps the original stack trace.
        /// </summary>
        private void CreateBlockSpace(Board board, int value, BlockSpace bs, IDictionary groups)
        {
            BlockType type = MapValue(value);

            try
            {
                InitBlockSpace(board, type, bs, groups);
            }
            catch (GameException)
            {
                LogManager.Error(LogTags.LEVEL, "TiledExportLevelFactory > Unknown block type: {0}", value);
                throw;
            }
        }

        /// <summary>
        /// Translates a Tiled tile id into a BlockType by a fixed table with gaps. 0 gives Ghost,
        /// 101 gives Empty, 90 to 100 give Group1 to Group11, and 110 to 113 all give Blocking. Any
        /// id not listed, such as 6 or 157, throws GameException and aborts the load. The same
        /// table serves grid cells, group objects and hat items.
        /// </summary>
        private BlockType MapValue(int value)
        {
            switch (value)
            {
                case 0:
                    return BlockType.Ghost;
                case 1:
                    return BlockType.SolidColor1;
                case 2:
                    return BlockType.SolidColor2;
                case 3:
                    return BlockType.SolidColor3;
                case 4:
                    return BlockType.SolidColor4;
                case 5:
                    return BlockType.SolidColor5;
                case 14:
                    return BlockType.Pumpkin;
                case 15:
                    return BlockType.EasterEgg;
                case 16:
                    return BlockType.RockBlock;
                case 17:
                    return BlockType.GiftClosedBlock;
                case 18:
                    return BlockType.GiftOpenedBlock;
                case 21:
                    return BlockType.SolidColor6;
                case 27:
                    return BlockType.YellowCandyJarBlock;
                case 28:
                    return BlockType.RedCandyJarBlock;
                case 29:
                    return BlockType.BlueCandyJarBlock;
                case 30:
                    return BlockType.GreenCandyJarBlock;
                case 31:
                    return BlockType.PurpleCandyJarBlock;
                case 32:
                    return BlockType.OrangeCandyJarBlock;
                case 34:
                    return BlockType.LegoBlock;
                case 35:
                    return BlockType.BeachBall;
                case 36:
                    return BlockType.Rotor;
                case 38:
                    return BlockType.RotorVertical;
                case 39:
                    return BlockType.DoublePiggyBlock;
                case 40:
                    return BlockType.Toast;
                case 41:
                    return BlockType.Bucket1;
                case 42:
                    return BlockType.Bucket2;
                case 43:
                    return BlockType.Bucket3;
                case 44:
                    return BlockType.Bucket4;
                case 45:
                    return BlockType.Bucket5;
                case 46:
                    return BlockType.Bucket6;
                case 48:
                    return BlockType.TempMoveBombBlock1;
                case 49:
                    return BlockType.TempMoveBombBlock2;
                case 50:
                    return BlockType.TempMoveBombBlock3;
                case 51:
                    return BlockType.TempMoveBombBlock4;
                case 52:
                    return BlockType.TempMoveBombBlock5;
                case 53:
                    return BlockType.TempMoveBombBlock6;
                case 54:
                    return BlockType.LegoBlock2;
                case 55:
                    return BlockType.LegoBlock3;
                case 56:
                    return BlockType.Ice;
                case 58:
                    return BlockType.IceGenerator;
                case 59:
                    return BlockType.BowlingBlock2;
                case 60:
                    return BlockType.BowlingBlock4;
                // Toy ids are not in toy order: 61 gives Toy3, 62 Toy4, 63 Toy1 and 64 Toy2, then
                // 65 and 66 give Toy5 and Toy6, and 81 and 82 give Toy7 and Toy8.
                case 61:
                    return BlockType.Toy3;
                case 62:
                    return BlockType.Toy4;
                case 63:
                    return BlockType.Toy1;
                case 64:
                    return BlockType.Toy2;
                case 65:
                    return BlockType.Toy5;
                case 66:
                    return BlockType.Toy6;
                case 68:
                    return BlockType.TempTimerBlock1;
                case 69:
                    return BlockType.TempTimerBlock2;
                case 70:
                    return BlockType.TempTimerBlock3;
                case 71:
                    return BlockType.TempTimerBlock4;
                case 72:
                    return BlockType.TempTimerBlock5;
                case 73:
                    return BlockType.TempTimerBlock6;
                case 74:
                    return BlockType.LegoBlock4;
                case 75:
                    return BlockType.LegoBlock5;
                case 76:
                    return BlockType.PinWheelBlock4;
                case 77:
                    return BlockType.PinWheelBlock5;
                case 78:
                    return BlockType.PinWheelBlock6;
                case 79:
                    return BlockType.BowlingBlock1;
                case 80:
                    return BlockType.BowlingBlock3;
                case 81:
                    return BlockType.Toy7;
                case 82:
                    return BlockType.Toy8;
                case 86:
                    return BlockType.TntBlock;
                case 88:
                    return BlockType.BeachBallGeneratorLeft;
                case 90:
                    return BlockType.Group1;
                case 91:
                    return BlockType.Group2;
                case 92:
                    return BlockType.Group3;
                case 93:
                    return BlockType.Group4;
                case 94:
                    return BlockType.Group5;
                case 95:
                    return BlockType.Group6;
                case 96:
                    return BlockType.Group7;
                case 97:
                    return BlockType.Group8;
                case 98:
                    return BlockType.Group9;
                case 99:
                    return BlockType.Group10;
                case 100:
                    return BlockType.Group11;
                case 101:
                    return BlockType.Empty;
                case 102:
                    return BlockType.MagicHat1;
                case 103:
                    return BlockType.MagicHat2;
                case 104:
                    return BlockType.MagicHat3;
                case 105:
                    return BlockType.MagicHat4;
                case 106:
                    return BlockType.MagicHat5;
                case 107:
                    return BlockType.MagicHat6;
                case 108:
                    return BlockType.BeachBallGeneratorRight;
                case 109:
                    return BlockType.BubbleGenerator;
                case 110:
                case 111:
                case 112:
                case 113:
                    return BlockType.Blocking;
                case 121:
                    return BlockType.YellowLegoBlock;
                case 122:
                    return BlockType.YellowLegoBlock2;
                case 123:
                    return BlockType.YellowLegoBlock3;
                case 124:
                    return BlockType.YellowLegoBlock4;
                case 125:
                    return BlockType.YellowLegoBlock5;
                case 126:
                    return BlockType.RedLegoBlock;
                case 127:
                    return BlockType.RedLegoBlock2;
                case 128:
                    return BlockType.RedLegoBlock3;
                case 129:
                    return BlockType.RedLegoBlock4;
                case 130:
                    return BlockType.RedLegoBlock5;
                case 131:
                    return BlockType.BlueLegoBlock;
                case 132:
                    return BlockType.BlueLegoBlock2;
                case 133:
                    return BlockType.BlueLegoBlock3;
                case 134:
                    return BlockType.BlueLegoBlock4;
                case 135:
                    return BlockType.BlueLegoBlock5;
                case 136:
                    return BlockType.GreenLegoBlock;
                case 137:
                    return BlockType.GreenLegoBlock2;
                case 138:
                    return BlockType.GreenLegoBlock3;
                case 139:
                    return BlockType.GreenLegoBlock4;
                case 140:
                    return BlockType.GreenLegoBlock5;
                case 141:
                    return BlockType.PurpleLegoBlock;
                case 142:
                    return BlockType.PurpleLegoBlock2;
                case 143:
                    return BlockType.PurpleLegoBlock3;
                case 144:
                    return BlockType.PurpleLegoBlock4;
                case 145:
                    return BlockType.PurpleLegoBlock5;
                case 146:
                    return BlockType.OrangeLegoBlock;
                case 147:
                    return BlockType.OrangeLegoBlock2;
                case 148:
                    return BlockType.OrangeLegoBlock3;
                case 149:
                    return BlockType.OrangeLegoBlock4;
                case 150:
                    return BlockType.OrangeLegoBlock5;

                // 151 to 156 give ColorChangingCube1 to ColorChangingCube6 in order.
                case 151:
                    return BlockType.ColorChangingCube1;
                case 152:
                    return BlockType.ColorChangingCube2;
                case 153:
                    return BlockType.ColorChangingCube3;
                case 154:
                    return BlockType.ColorChangingCube4;
                case 155:
                    return BlockType.ColorChangingCube5;
                case 156:
                    return BlockType.ColorChangingCube6;
                default:
                    throw new GameException("Unknown Block Type:" + value);
            }
        }

        /// <summary>
        /// Returns null for a null node, otherwise the node's text through SimpleJSON's Value.
        /// </summary>
        protected string ReadString(JSONNode jSonNode)
        {
            if (jSonNode == null)
            {
                return null;
            }
            return jSonNode.Value;
        }

        /// <summary>
        /// Returns 0 for a null node, so an absent value and an explicit 0 read the same.
        /// </summary>
        protected int ReadInt(JSONNode jSonNode)
        {
            if (jSonNode == null)
            {
                return 0;
            }
            return jSonNode.AsInt;
        }

        /// <summary>
        /// Follows the same null rule as ReadInt; the drop ratio readers scale its result by 100.
        /// </summary>
        protected float ReadFloat(JSONNode jSonNode)
        {
            if (jSonNode == null)
            {
                return 0;
            }
            return jSonNode.AsFloat;
        }

        /// <summary>
        /// Maps the three negative-layer gids to effects: 33 gives Cinnamon, 37 Waffle and 57
        /// Waffle2. Anything else gives None, including the -1 passed for hat items whose key has
        /// no "_n_" part.
        /// </summary>
        private NegativeEffect MapNegativeValue(int gid)
        {
            switch (gid)
            {
                case 33:
                    return NegativeEffect.Cinnamon;
                case 37:
                    return NegativeEffect.Waffle;
                case 57:
                    return NegativeEffect.Waffle2;
            }
            return NegativeEffect.None;
        }

        /// <summary>
        /// Compares the node's text with trueText using ordinal, case-sensitive string equality, so
        /// only an exact match such as "yes" or "and" reads as true.
        /// </summary>
        protected bool ReadBoolean(string trueText, JSONNode jSonNode)
        {
            return trueText.Equals(jSonNode.Value);
        }

        /// <summary>
        /// Returns the first layer named exactly "grid", or null after a debug log when none
        /// exists.
        /// </summary>
        protected JSONNode GetGridLayer(JSONNode layers)
        {
            foreach (JSONNode layer in layers.AsArray)
            {
                if ("grid".Equals((string)layer["name"]))
                {
                    return layer;
                }
            }
            LogManager.Debug(LogTags.LEVEL, "TiledExportLevelFactory > Can not find a layer whose named 'grid'");
            return null;
        }

        /// <summary>
        /// Returns the first layer named exactly "portal"; null is allowed here and simply skips
        /// portal handling in PopulateBlockSpaceGrid.
        /// </summary>
        protected JSONNode GetPortalLayer(JSONNode layers)
        {
            foreach (JSONNode layer in layers.AsArray)
            {
                if ("portal".Equals((string)layer["name"]))
                {
                    return layer;
                }
            }
            LogManager.Debug(LogTags.LEVEL, "TiledExportLevelFactory > Can not find a layer whose named 'portal'");
            return null;
        }

        /// <summary>
        /// Looks up each of the three names separately, so the result always has three entries in
        /// the order negative, negative1, negative2, with null for a missing one. If several layers
        /// share a name, FirstOrDefault keeps only the first.
        /// </summary>
        protected JSONNode[] GetNegativeLayers(JSONNode layers)
        {
            List<JSONNode> result = new List<JSONNode>();
            result.Add(layers.AsArray.Cast<JSONNode>().FirstOrDefault(layer => "negative".Equals((string)layer["name"])));
            result.Add(layers.AsArray.Cast<JSONNode>().FirstOrDefault(layer => "negative1".Equals((string)layer["name"])));
            result.Add(layers.AsArray.Cast<JSONNode>().FirstOrDefault(layer => "negative2".Equals((string)layer["name"])));
            return result.ToArray();
        }

        /// <summary>
        /// Builds block groups and the hat item bag from layers whose names start with "group" or
        /// "hat"; all other layers are ignored here. Groups are stored in a ListDictionary keyed by
        /// the full layer name, so a later layer with the same name replaces the earlier group. As
        /// side effects, a group's colors property rewrites the level's color cube list and a hat
        /// layer replaces the level's hat bag.
        /// </summary>
        protected void PopulateGroupLayers(JSONNode layers, Level level, out IDictionary groups)
        {
            groups = new ListDictionary();

            foreach (JSONNode layer in layers.AsArray)
            {
                string layerName = layer["name"].Value;
                // StartsWith means names such as "group1" and "groupBig" both count as group
                // layers.
                if (layerName.StartsWith("group"))
                {
                    BlockGroup blockGroup = new BlockGroup() { Name = layer["name"].Value };

                    JSONNode properties = layer["properties"];
                    // DropRatio defaults to 100 and changes only when the layer has a ratio
                    // property.
                    blockGroup.DropRatio = 100;
                    if (properties != null)
                    {
                        foreach (KeyValuePair kvp in properties.KeyValuePairs)
                        {
                            JSONNode value = kvp.Value;
                            string key = kvp.Key;
                            // Recognised keys end with continue; anything else must start with
                            // "condition" to be parsed as a drop condition. "conditionOperator" is
                            // caught by the switch first, so it never reaches the condition
                            // parser.
                            switch (key)
                            {
                                case "useForDrop":
                                    blockGroup.CanBeUsedForDrops = ReadBoolean("yes", value);
                                    continue;
                                case "ratio":
                                    // Ratios are given as fractions and stored as rounded
                                    // percentages, e.g. 0.25 gives 25. Math.Round rounds halves to
                                    // even by default, so 0.125 gives 12.5 and rounds to 12, not
                                    // 13.
                                    blockGroup.DropRatio = (int)Math.Round((double)(100 * ReadFloat(value)));
                                    continue;
                                case "conditionOperator":
                                    // Only the exact text "and" turns this on; "or" or any other
                                    // text sets it false.
                                    blockGroup.ConditionAndIsUsed = ReadBoolean("and", value);
                                    continue;
                                case "generatePerTurn":
                                    blockGroup.GeneratePerTurn = ReadInt(value);
                                    continue;
                                case "colors":
                                    blockGroup.Colors = ReadString(value);
                                    // Every group with a colors property rebuilds the level's
                                    // list, so with several such groups the last one read wins.
                                    FillColorChangingCubeTypes(blockGroup.Colors, level);
                                    continue;
                            }

                            if (!key.StartsWith("condition"))
                            {
                                throw new GameException("Don't know how to read config:" + key);
                            }

                            // The node's text goes to the condition parser; several condition keys
                            // on one group each add a condition in property order.
                            blockGroup.PushDropCondition(CreateLorlabexGroupCondition((string)value));
                        }
                    }

                    // The group is registered before its objects are read, and the loop below
                    // fills this same registered instance.
                    groups[layer["name"].Value] = blockGroup;

                    // Each object in the group layer becomes one BlockGroupObject whose block type
                    // comes from its gid through MapValue; an unknown gid throws.
                    foreach (JSONNode blockSpaceItemRepresentation in layer["objects"].AsArray)
                    {
                        int gid = blockSpaceItemRepresentation["gid"].AsInt;

                        JSONNode itemProperties = blockSpaceItemRepresentation["properties"];

                        // Per-object defaults when a property is missing: ratio 100, no maximum
                        // (int.MaxValue), minimum 0, and -1 for the four remaining values.
                        int ratio = 100;
                        int maxDrops = int.MaxValue;
                        int minDrops = 0;
                        int scoreToGain = -1;
                        int movesLeftForLoss = -1;
                        int destroyCountForStage = -1;
                        int throwCount = -1;

                        if (itemProperties != null)
                        {
                            foreach (KeyValuePair kvp in itemProperties.KeyValuePairs)
                            {
                                JSONNode value = kvp.Value;
                                string key = kvp.Key;
                                switch (key)
                                {
                                    case "ratio":
                                        // Uses the same fraction-to-percentage conversion as the
                                        // group ratio, e.g. 0.4 gives 40.
                                        ratio = (int)Math.Round((double)(100*ReadFloat(value)));
                                        continue;
                                    case "max":
                                        maxDrops = ReadInt(value);
                                        continue;
                                    case "min":
                                        minDrops = ReadInt(value);
                                        // A single object with a min property marks the whole
                                        // group as having a minimum.
                                        blockGroup.HasMinValue = true;
                                        continue;
                                    case "timeToAdd":
                                        // The timeToAdd value is passed in the scoreToGain
                                        // position of the BlockGroupObject constructor.
                                        scoreToGain = ReadInt(value);
                                        continue;
                                    case "movesLeftToLost":
                                        movesLeftForLoss = ReadInt(value);
                                        continue;
                                    case "stage":
                                        destroyCountForStage = ReadInt(value);
                                        continue;
                                    case "throw":
                                        throwCount = ReadInt(value);
                                        continue;
                                }

                                // Unknown object property keys abort the load, just as unknown
                                // group keys do.
                                throw new GameException("Don't know how to read config:" + key);
                            }
                        }
                        blockGroup.Add(new BlockGroupObject(MapValue(gid), ratio, maxDrops, minDrops, scoreToGain, movesLeftForLoss,
                        destroyCountForStage, throwCount));
                    }
                }
                else if (layerName.StartsWith("hat"))
                {
                    // Each hat layer replaces the level's HatItemBag, so if several layers start
                    // with "hat" only the items from the last one remain. The layer's property
                    // keys describe the items, and its objects carry per-item settings keyed by
                    // gid.
                    JSONNode properties = layer["properties"];
                    level.HatItemBag = new HatItemBag();
                    // Objects are indexed by gid; two objects with the same gid leave only the
                    // later one's properties.
                    var objectPropertiesMap = new Dictionary<int, JSONNode>();
                    foreach (JSONNode cellProperties in layer["objects"].AsArray)
                    {
                        int gid = cellProperties["gid"].AsInt;
                        objectPropertiesMap[gid] = cellProperties["properties"];
                    }

                    // Keys are split on '_' and read as id_<gid> with an optional _n_<negative
                    // gid>, and the value is the hat level. For example "id_63_n_33" with value
                    // "2" splits into id, 63, n, 33 and yields a Toy1 item at level 2 with
                    // Cinnamon. Keys whose first word is not "id", or that have no second word,
                    // produce no item.
                    foreach (KeyValuePair kvp in properties.KeyValuePairs)
                    {
                        var key = kvp.Key;
                        var hatLevelText = (string)kvp.Value;
                            
                        var timeToAdd = -1;
                        int movesLeftToLost = -1;
                        HatItem hatItem = null;

                        char[] delimiterChars = { '_' };
                        string[] words = key.Split(delimiterChars);
                        int id = -1;
                        int negativeId = -1;

                        if (words[0].Length > 0)
                        {
                            if (words[0] == "id"&&words.Length>1)
                            {
                                // Convert.ToInt32 throws FormatException for non-numeric text such
                                // as "id_x", which aborts the load.
                                id = Convert.ToInt32(words[1]);

                                // A gid named in the properties but with no object on the layer is
                                // skipped silently.
                                if (!objectPropertiesMap.ContainsKey(id))
                                {
                                    continue;
                                }

                                JSONNode individualProperties  = objectPropertiesMap[id];
                                // Only timeToAdd and movesLeftToLost are accepted on hat objects;
                                // both stay -1 when absent, and any other key throws.
                                if (individualProperties != null)
                                {
                                    foreach (KeyValuePair individualKvp in individualProperties.KeyValuePairs)
                                    {
                                        JSONNode value = individualKvp.Value;
                                        string individualKey = individualKvp.Key;
                                        switch (individualKey)
                                        {
                                            case "timeToAdd":
                                                timeToAdd = (ReadInt(value));
                                                continue;
                                            case "movesLeftToLost":
                                                movesLeftToLost = ReadInt(value);
                                                continue;
                                        }

                                        throw new GameException("Don't know how to read config:" + individualKey);
                                    }
                                }

                                // The third word must be exactly "n"; a key like "id_63_x_33"
                                // ignores the trailing part and gets no negative effect.
                                if (words.Length>3&&(words[2] == "n"))
                                {
                                    negativeId = Convert.ToInt32(words[3]);
                                }
                            }
                        }

                        if (id != -1)
                        {
                            // The property value must be integer text, and the gid goes through
                            // MapValue, so it must be a known block id; a negativeId of -1 maps to
                            // None.
                            int hatLevel = Convert.ToInt32(hatLevelText);
                            
                            hatItem = new HatItem(MapValue(id),hatLevel, MapNegativeValue(negativeId), timeToAdd, movesLeftToLost);
                        }

                        if (hatItem != null)
                        {
                            level.HatItemBag.AddItem(hatItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Trims and lower-cases the text, then picks a condition class by prefix in a fixed order
        /// and passes it the full lowered text to parse. Because StartsWith matches prefixes, the
        /// longer prefixes are tested before the shorter ones they extend: countoftoysleft before
        /// countoftoy, and countofcubebomb before countofcube. Text that matches no prefix is
        /// logged and throws GameException.
        /// </summary>
        public IGroupCondition CreateLorlabexGroupCondition(string conditionText)
        {
            conditionText = conditionText.Trim().ToLowerInvariant();

			if(conditionText.StartsWith("targetcolumns", true, null))
			{
				// The column list follows the first '=' and is split on commas; int.Parse accepts
				// surrounding spaces, so "targetColumns=1, 3" gives 1 and 3.
				string[] digits = conditionText.Split(new char[]{'='})[1].Split(new char[]{','});

				List<int> result = new List<int>();
				for(int i = 0; i < digits.Length; i++)
				{
					result.Add(int.Parse(digits[i]));
				}

				// Columns are written 1-based in the text and converted to 0-based indexes, so 1
				// and 3 become 0 and 2.
				Converter<int, int> toZeroBased = (int i) => 
				{
					return i - 1;
				};

				return new GroupColumnCondition(Array.ConvertAll(result.ToArray(), toZeroBased));
			}

            if (conditionText.StartsWith("countofcoloredbrick", true, null))
            {
                return new CountOfColoredBrickCondition(conditionText);
            }

            if (conditionText.StartsWith("countoftoysleft", true, null))
            {
                return new CountOfToysLeftCondition(conditionText);
            }

            if (conditionText.StartsWith("countofmovesmade", true, null))
            {
                return new CountOfMovesPerformedCondition(conditionText);
            }

            if (conditionText.StartsWith("countofcubebomb", true, null))
            {
                return new CountOfCubeBombCondition(conditionText);
            }

            if (conditionText.StartsWith("countoftoy", true, null))
            {
                return new CountOfToysCondition(conditionText);
            }

            if (conditionText.StartsWith("countoftnt", true, null) || conditionText.StartsWith("countofbomb", true, null))
            {
                return new CountOfBombCondition(conditionText);
            }

            if (conditionText.StartsWith("countofbucket", true, null))
            {
                return new CountOfBucketCondition(conditionText);
            }

            if (conditionText.StartsWith("countofmovesleft", true, null))
            {
                return new CountOfMovesLeftCondition(conditionText);
            }

            if (conditionText.StartsWith("countofgift", true, null))
            {
                return new CountOfGiftsCondition(conditionText);
            }

            if (conditionText.StartsWith("countofbeachball", true, null))
            {
                return new CountOfBeachBallCondition(conditionText);
            }

            if (conditionText.StartsWith("countofbrick", true, null))
            {
                return new CountOfBricksCondition(conditionText);
            }

            if (conditionText.StartsWith("countofpiggy", true, null))
            {
                return new CountOfPiggiesCondition(conditionText);
            }

            if (conditionText.StartsWith("countofmagichat", true, null))
            {
                return new CountOfMagicHatsCondition(conditionText);
            }

            if (conditionText.StartsWith("countofcrystal", true, null))
            {
                return new CountOfCrystallsCondition(conditionText);
            }

            if (conditionText.StartsWith("countofegg", true, null))
            {
                return new CountOfEggCondition(conditionText);
            }

            if (conditionText.StartsWith("countofpumpkin", true, null))
            {
                return new CountOfPumpkinCondition(conditionText);
            }

            if (conditionText.StartsWith("countofcube", true, null))
            {
                return new CountOfCubeCondition(conditionText);
            }

            if (conditionText.StartsWith("countofcandyjar", true, null))
            {
                return new CountOfColorBeachBallCondition(conditionText);
            }

            // Once every prefix test has failed, the text is logged at debug level under the board
            // tag and rejected.
            LogManager.Debug(LogTags.BOARD, "TiledExportLevelFactory> !!!!!!!! Do not know how to parse condition");
            throw new GameException("Do not know how to parse:" + conditionText);
        }

        /// <summary>
        /// Rebuilds the level's ColorChangingCubeTypes from a comma-separated list of color names,
        /// one entry per item in order, keeping duplicates. Names are trimmed and matched
        /// case-sensitively. Any unrecognised name, including an empty item from "red,,blue", falls
        /// back to SolidColor1, so "red, blue,pink" yields SolidColor2, SolidColor3, SolidColor1.
        /// </summary>
        public void FillColorChangingCubeTypes(string colors, Level level)
        {
            level.ColorChangingCubeTypes = new List<BlockType>();

            var colorArray = colors.Split(',');

            for (int i = 0; i < colorArray.Length; i++)
            {
                BlockType blockType = BlockType.SolidColor1;
                switch (colorArray[i].Trim())
                {
                    case "yellow":
                        blockType = BlockType.SolidColor1;
                        break;
                    case "red":
                        blockType = BlockType.SolidColor2;
                        break;
                    case "blue":
                        blockType = BlockType.SolidColor3;
                        break;
                    case "green":
                        blockType = BlockType.SolidColor4;
                        break;
                    case "purple":
                        blockType = BlockType.SolidColor5;
                        break;
                    case "orange":
                        blockType = BlockType.SolidColor6;
                        break;
                }
                level.ColorChangingCubeTypes.Add(blockType);
            }
        }
    }
}
