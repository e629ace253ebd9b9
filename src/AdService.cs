/*
 * Unity component that gives the game one place to play ads. Awake builds and initialises the
 * advert factory and publishes this component as Instance. Enable and disable events are passed on
 * to the factory.
 */
using System;
using UnityEngine;

/// <summary>
/// <para>广告服务</para>
/// </summary>
public class AdService : MonoBehaviour
{
    private static AdService _instance;
    /// <summary>
    /// Null until Awake has run, and the last AdService to wake replaces any earlier one.
    /// </summary>
    public static AdService Instance
    {
        get { return _instance; }
    }

    private Assets.Scripts.AdService.AdvertFactory _factory;


    private void Awake()
    {
        _factory = new Assets.Scripts.AdService.AdvertFactory();
        _factory.Init();
        _instance = this;
    }



    /// <summary>
    /// 显示广告
    /// </summary>
    /// <param name="adAction">成功回调</param>
    /// <param name="failAction">失败回调</param>
    public void ShowAd(Action adAction, Action failAction)
    {
        // Playback starts before the listeners are attached, and each call replaces the callbacks
        // left by the previous call.
        _factory
            .ShowAd()
            .AddSuccessedListener(adAction)
            .AddFailedListener(failAction);
    }

    private void OnDisable()
    {
        _factory.OnDisable();
    }

    private void OnEnable()
    {
        _factory.OnEnable();
    }
}
