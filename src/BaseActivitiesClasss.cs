using System;
using System.Net.Sockets;
using UnityEngine;
using Object = System.Object;
using Random = System.Random;

/// <summary>
/// Plain field container with a no-argument constructor, so instances can be created and filled
/// field by field.
/// </summary>
public class BaseActivitiesClasss
{
    public int errorCode;//错误码
    public int id;//活动id
    public int starTime;//开启时间
    public int endTime;//倒计时结束时间
    /// <summary>
    /// Progress details arrive as one string, so callers must parse the dictionary content
    /// themselves.
    /// </summary>
    public string type;//活动进度详细信息==字典结构 type : trea 开启时间 100 结束时间 200 排名 1 上榜条件 20 
    public BaseActivitiesClasss()
    {

    }
}
