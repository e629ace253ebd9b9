/*
 * Holds a serializable player profile with account identity, currencies and progress, with most
 * numeric stats stored as SInt or SLong.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerData {
    public PlayerData(){}
    
    public int Id { get; set; }
    public int ServerId { get; set; }
    public string Name { get; set; }
    public string Nickname { get; set; }
    public int UserId { get; set; }
    public long CreateTime { get; set; }
    public bool Disable { get; set; }
    public SInt Level { get; set; }
    public SInt Ext { get; set; }
    public SInt Coin { get; set; }
    public SInt Gold { get; set; }
    public SInt Stamina { get; set; }
    public SInt LevelProgress { get; set; }
    public SLong AllScore { get; set; }
    public SInt AllStar { get; set; }
    public SInt GmLevel { get; set; }
    /// <summary>
    /// This has no initializer, so it stays null until assigned.
    /// </summary>
    public Dictionary<int, bool> GuideStep { get; set; }
    public SInt BoosterStep { get; set; } //购买体力papa间隔
    /// <summary>
    /// This defaults to DateTime.MinValue when never set.
    /// </summary>
    public DateTime UnlimitedLives { get; set; }
    /// <summary>
    /// This is a public field, not a property, so code that reflects only over properties skips it.
    /// </summary>
    public string Snstype;
    public string AvatarUrl { get; set; }
}
