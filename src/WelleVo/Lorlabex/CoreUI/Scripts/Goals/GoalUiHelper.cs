/*
 * Maps a goal enum value to the sprite shown for it, reading every sprite from fields of a
 * GoalsPanel passed in by the caller. One overload covers collect goals and the other covers toy
 * goals. Both are static, so callers use them without any instance of this MonoBehaviour. Each
 * overload falls back to a fixed default sprite for any value it does not list, so it returns a
 * field of the panel for every input.
 */
using WelleVo.Lorlabex.Core;
using UnityEngine;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Goals
{
    public class GoalUiHelper : MonoBehaviour
    {
        /// <summary>
        /// Every path reads a field of goalsPanel, so a null panel throws for any value. Several
        /// goals share one sprite: all six colored lego blocks and Lego return goalsPanel.Lego,
        /// while ColorLegoBlock has its own sprite.
        /// </summary>
        public static Sprite GetGoalSprite(WelleVo.Lorlabex.Core.CollectGoal collectGoal, GoalsPanel goalsPanel)
        {
            switch (collectGoal)
            {
                case WelleVo.Lorlabex.Core.CollectGoal.RedCube:
                    return goalsPanel.RedCube;
                case WelleVo.Lorlabex.Core.CollectGoal.YellowCube:
                    return goalsPanel.YellowCube;
                case WelleVo.Lorlabex.Core.CollectGoal.PurpleCube:
                    return goalsPanel.PurpleCube;
                case WelleVo.Lorlabex.Core.CollectGoal.OrangeCube:
                    return goalsPanel.OrangeCube;
                case WelleVo.Lorlabex.Core.CollectGoal.GreeenCube:
                    return goalsPanel.GreeenCube;
                case WelleVo.Lorlabex.Core.CollectGoal.BlueLegoBlock:
                    return goalsPanel.Lego;
                case WelleVo.Lorlabex.Core.CollectGoal.RedLegoBlock:
                    return goalsPanel.Lego;
                case WelleVo.Lorlabex.Core.CollectGoal.YellowLegoBlock:
                    return goalsPanel.Lego;
                case WelleVo.Lorlabex.Core.CollectGoal.PurpleLegoBlock:
                    return goalsPanel.Lego;
                case WelleVo.Lorlabex.Core.CollectGoal.OrangeLegoBlock:
                    return goalsPanel.Lego;
                case WelleVo.Lorlabex.Core.CollectGoal.GreenLegoBlock:
                    return goalsPanel.Lego;
                case WelleVo.Lorlabex.Core.CollectGoal.Waffle:
                    return goalsPanel.Waffle;
                case WelleVo.Lorlabex.Core.CollectGoal.Cinnamon:
                    return goalsPanel.Cinnamon;
                case WelleVo.Lorlabex.Core.CollectGoal.ColorLegoBlock:
                    return goalsPanel.ColorLego;
                case WelleVo.Lorlabex.Core.CollectGoal.MoveBomb:
                    return goalsPanel.MoveBomb;
                case WelleVo.Lorlabex.Core.CollectGoal.TimeBlock:
                    return goalsPanel.TimeBlock;
                case WelleVo.Lorlabex.Core.CollectGoal.BeachBall:
                    return goalsPanel.Beachball;
                case WelleVo.Lorlabex.Core.CollectGoal.EasterEgg:
                    return goalsPanel.EasterEgg;
                case WelleVo.Lorlabex.Core.CollectGoal.Pumpkin:
                    return goalsPanel.Pumpkin;
                // Bowling returns the Brownie field of the panel.
                case WelleVo.Lorlabex.Core.CollectGoal.Bowling:
                    return goalsPanel.Brownie;
                case WelleVo.Lorlabex.Core.CollectGoal.GiftItem:
                    return goalsPanel.GiftItem;
                case WelleVo.Lorlabex.Core.CollectGoal.Lego:
                    return goalsPanel.Lego;
                case WelleVo.Lorlabex.Core.CollectGoal.Rotor:
                    return goalsPanel.Rotor;
                case WelleVo.Lorlabex.Core.CollectGoal.Bucket:
                    return goalsPanel.Bucket;
                case WelleVo.Lorlabex.Core.CollectGoal.Tnt:
                    return goalsPanel.Tnt;
                case WelleVo.Lorlabex.Core.CollectGoal.Ice:
                    return goalsPanel.Ice;
                case WelleVo.Lorlabex.Core.CollectGoal.Rock:
                    return goalsPanel.Rock;
                // The choice reads two static flags on PinWheelBlock, so the result follows that
                // shared state rather than anything in the goal value itself. Six leaves picks
                // index 2, five picks index 1, and anything else picks index 0. Six is checked
                // first, so if both flags are true, index 2 wins. The PinWheel array needs at
                // least three entries for that case.
                case WelleVo.Lorlabex.Core.CollectGoal.PinWheel:
                    if (PinWheelBlock.LatestCreatePinWheelBlockHasSixLeaves == true)
                        return goalsPanel.PinWheel[2];
                    else if (PinWheelBlock.LatestCreatePinWheelBlockHasFiveLeaves == true)
                        return goalsPanel.PinWheel[1];
                    else
                        return goalsPanel.PinWheel[0];
                case WelleVo.Lorlabex.Core.CollectGoal.MagicHat:
                    return goalsPanel.MagicHat;
                // Each of the six color-changing cube goals maps to its own sprite. Purple reads
                // the field ColorChangingPurpleCube.
                case CollectGoal.ColorChangingCubeGoalYellow:
                    return goalsPanel.ColorChangingYellow;
                case CollectGoal.ColorChangingCubeGoalRed:
                    return goalsPanel.ColorChangingRed;
                case CollectGoal.ColorChangingCubeGoalBlue:
                    return goalsPanel.ColorChangingBlue;
                case CollectGoal.ColorChangingCubeGoalGreen:
                    return goalsPanel.ColorChangingGreen;
                case CollectGoal.ColorChangingCubeGoalPurple:
                    return goalsPanel.ColorChangingPurpleCube;
                case CollectGoal.ColorChangingCubeGoalOrange:
                    return goalsPanel.ColorChangingOrange;
                case CollectGoal.Toast:
                    return goalsPanel.Toast;
                case CollectGoal.CandyJar:
                    return goalsPanel.CandyJar;
                case CollectGoal.Heart:
                    return goalsPanel.HeartItem;
                case CollectGoal.gold:
                    return goalsPanel.GoldItem;
                case CollectGoal.diamond:
                    return goalsPanel.DiamondItem;
                case CollectGoal.BigWinItem:
                    return goalsPanel.BigWin;
                // None, and any value without a case above, falls back to the BlueCube sprite. A
                // goal missing from this switch therefore shows the blue cube instead of failing.
                default:
                    return goalsPanel.BlueCube;
            }
        }

        /// <summary>
        /// ToyGoal2 through ToyGoal8 map to Toy2 through Toy8 by matching number.
        /// </summary>
        public static Sprite GetGoalSprite(WelleVo.Lorlabex.Core.ToyGoal toyGoal, GoalsPanel goalsPanel)
        {
            switch (toyGoal)
            {
                case ToyGoal.ToyGoal2:
                    return goalsPanel.Toy2;
                case ToyGoal.ToyGoal3:
                    return goalsPanel.Toy3;
                case ToyGoal.ToyGoal4:
                    return goalsPanel.Toy4;
                case ToyGoal.ToyGoal5:
                    return goalsPanel.Toy5;
                case ToyGoal.ToyGoal6:
                    return goalsPanel.Toy6;
                case ToyGoal.ToyGoal7:
                    return goalsPanel.Toy7;
                case ToyGoal.ToyGoal8:
                    return goalsPanel.Toy8;

                // None and every unlisted value land here, and this is the only path that returns
                // Toy1.
                default:
                    return goalsPanel.Toy1;
            }
        }
    }
}
