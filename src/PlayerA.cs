/*
 * Holds a serializable record of one player's daily activity, online time and timestamps; it has
 * only auto-properties, so callers must keep the today and yesterday counters in step.
 */
using System;

[Serializable]
public class PlayerA {
    /// <summary>
    /// The empty public constructor lets serializers create the object before setting its
    /// properties.
    /// </summary>
    public PlayerA(){}
    
    public int Id { get; set; }                     //Id
    public int GameDay { get; set; }                //进入游戏日期
    public int OnlineDay { get; set; }              //用户在线天数（每次连续登陆游戏 + 1，断开归0）
    public long OnlineTime { get; set; }			//用户总时常（记录用户总在线时常）
    public long LastOffline { get; set; }			//用户离线时间戳
    public long LastRecoveryTime { get; set; }		//用户恢复体力的时间点
    public int ToDayStar { get; set; }             //用户今日获取星星数量
    public int ToDayGates { get; set; }            //用户今日闯关数
    public int LastDayStar { get; set; }            //用户昨日获取星星数量
    public int LastDayGates { get; set; }           //用户昨日闯关数
    public long SignAt { get; set; }                //今日签到时间戳
}
