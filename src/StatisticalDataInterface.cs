/*
 * Defines the integer IDs, grouped in numeric ranges, that select how StatisticalData reports a
 * record. It also defines the SDData record, which carries an ID together with its parameters.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatisticalDataInterface : MonoBehaviour {

    //数据类型ID位置数

    public const int TEST = 1;

    #region 商店购买

    //商店购买
    public const int BUY_PROPS = 10;
    /// 显示商城
    public const int SHOW_PROPS_PACKAGES = 50;
    /// 购买商城
    public const int BUY_PROPS_PACKAGES = 51;
       
    #endregion

    #region 使用道具

    //使用道具
    public const int USE_PROPS = 100;
    #endregion

    #region 咪咕计费点击break 200-299

    //咪咕计费点击break
    public const int BILLING_SDK_BUY = 200;
    //购买成功
    public const int BILLING_SDK_BUY_SUCCESS = 201;

    #endregion

    #region 游戏内流程
    //游戏内数据
    public const int GAME_Enter = 299;

    //游戏开始300
    public const int GAME = 300;
    //结算界面
    public const int GAME_WIN = 301;
    public const int GAME_LOSE = 302;

    //新手引导
    public const int GAME_Tutorial_start = 303;
    /// <summary>
    /// StatisticalData retags a stored tutorial-start record with this ID, and sends it at the next
    /// win or loss.
    /// </summary>
    public const int GAME_Tutorial_end = 304;

    #endregion

    //UI选项统计
    //显示商城
    public const int GAME_UI_SHOP = 311;
    //显示大轮盘
    public const int GAME_UI_Wheel = 312;
    //显示签到
    public const int GAME_UI_Sign = 313;
    //显示好友列表
    public const int GAME_UI_FriendList = 314;
    //显示星星和奖励界面
    public const int GAME_UI_StarsReward = 315;
    //显示无法继续游戏界面
    public const int GAME_UI_NoMoreLives = 316;

    void Start () {

    }

    void Update () {

    }

    /// <summary>
    /// SDData is a value type, so assigning it copies the fields, but the copy still shares the
    /// same va dictionary.
    /// </summary>
    [System.Serializable]
    public struct SDData
    {
        /// <summary>
        /// Zero means an empty record, which StatisticalData.SendData ignores.
        /// </summary>
        public int dataID;
        /// <summary>
        /// The keys read here depend on dataID: for example "GameRank" for GAME, and "orderId",
        /// "name", "price" and "Count" for BILLING_SDK_BUY.
        /// </summary>
        public Dictionary<string, object> va;

        public List<string> va2;
    }
}
