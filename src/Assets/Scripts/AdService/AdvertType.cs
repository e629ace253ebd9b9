namespace Assets.Scripts.AdService
{
    /// <summary>
    /// 广告提供方
    /// </summary>
    public enum AdvertType
    {
        UnityAds
    }
}
