namespace WelleVo.Lorlabex.Core
{
    /// <summary>
    /// 目标物体
    /// </summary>
    public enum CollectGoal
    {
        /// <summary>
        /// The beginning of standart blocks
        /// </summary>
        BlueCube,

        /// <summary>
        /// 红色方块
        /// </summary>
        RedCube,
        /// <summary>
        /// 黄色方块
        /// </summary>
        YellowCube,
        /// <summary>
        /// 紫色方块
        /// </summary>
        PurpleCube,
        /// <summary>
        /// 橙色方块
        /// </summary>
        OrangeCube,
        /// <summary>
        /// 绿色方块
        /// </summary>
        GreeenCube,

        /// <summary>
        /// 蓝色乐高
        /// </summary>
        BlueLegoBlock,
        /// <summary>
        /// 红色乐高
        /// </summary>
        RedLegoBlock,
        /// <summary>
        /// 黄色乐高
        /// </summary>
        YellowLegoBlock,
        /// <summary>
        /// 紫色乐高
        /// </summary>
        PurpleLegoBlock,
        /// <summary>
        /// 橙色乐高
        /// </summary>
        OrangeLegoBlock,
        /// <summary>
        /// 绿色乐高
        /// </summary>
        GreenLegoBlock,

        /// <summary>
        /// 华夫饼
        /// </summary>
        Waffle,
        /// <summary>
        /// 肉桂
        /// </summary>
        Cinnamon,

        /// <summary>
        /// 彩色乐高
        /// </summary>
        ColorLegoBlock,
        /// <summary>
        /// 炸弹
        /// </summary>
        MoveBomb,
        /// <summary>
        /// 时间bomb
        /// </summary>
        TimeBlock,
        /// <summary>
        /// 沙滩球
        /// </summary>
        BeachBall,

        /// <summary>
        /// 彩蛋
        /// </summary>
        EasterEgg,

        /// <summary>
        /// Values are positional, so each goal's number is its place in the list. Pumpkin is 19,
        /// and inserting a member above it renumbers every goal after it.
        /// </summary>
        Pumpkin,
        /// <summary>
        /// 保龄球
        /// </summary>
        Bowling,
        /// <summary>
        /// 礼物
        /// </summary>
        GiftItem,
        Lego,
        Rotor,
        /// <summary>
        /// 水桶
        /// </summary>
        Bucket,
        Tnt,
        /// <summary>
        /// 冰块
        /// </summary>
        Ice,
        /// <summary>
        /// 石头
        /// </summary>
        Rock,
        /// <summary>
        /// 风车
        /// </summary>
        PinWheel,
        /// <summary>
        /// 魔术道具
        /// </summary>
        MagicHat,
        /// <summary>
        /// One goal per cube colour. The order here runs Yellow, Red, Blue, Green, Purple, Orange,
        /// while the standard cube goals start BlueCube, RedCube, YellowCube. One fixed offset
        /// cannot map between the two runs.
        /// </summary>
        ColorChangingCubeGoalYellow,
        ColorChangingCubeGoalRed,
        ColorChangingCubeGoalBlue,
        ColorChangingCubeGoalGreen,
        ColorChangingCubeGoalPurple,
        ColorChangingCubeGoalOrange,


        /// <summary>
        /// 烤面包机
        /// </summary>
        Toast,

        /// <summary>
        /// 糖果罐
        /// </summary>
        CandyJar,

        /// <summary>
        /// 心
        /// </summary>
        Heart,

        /// <summary>
        /// gold and diamond are spelled in lower case, so a lookup by name without ignoring case
        /// must use this exact casing.
        /// </summary>
        gold,

        diamond,

        /// <summary>
        /// 玩具柜
        /// </summary>
        ToysCabinet,

        BigWinItem,

        TimeUp,

        /// <summary>
        /// None is last, at 44. default(CollectGoal) is 0, which is BlueCube, so an unset goal
        /// reads as BlueCube, not None.
        /// </summary>
        None
    }

    /// <summary>
    /// None is first, so an unset NegativeEffect field reads as None.
    /// </summary>
    public enum NegativeEffect
    {
        None,
        Waffle,
        Waffle2,
        Cinnamon,
    }

    /// <summary>
    /// None sits last, at 9, so an unset ToyGoal field reads as ToyGoal1, not None.
    /// </summary>
    public enum ToyGoal
    {
        ToyGoal1,
        ToyGoal2,
        ToyGoal3,
        ToyGoal4,
        ToyGoal5,
        ToyGoal6,
        ToyGoal7,
        ToyGoal8,
        ToyGoalMk,
        None
    }
}
