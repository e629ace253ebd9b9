using System;

namespace Assets.Scripts.AdService
{
    /// <summary>
    /// 广告基类
    /// </summary>
    public abstract class Advert
    {
        /// <summary>
        /// 广告开始播放
        /// </summary>
        public Action OnAdStarted;

        /// <summary>
        /// 广告可播放
        /// </summary>
        public Action<bool> AdPlayable;

        /// <summary>
        /// 广告成功播放完毕
        /// </summary>
        public Action OnAdSuccessed;

        /// <summary>
        /// 广告被跳过
        /// </summary>
        public Action OnAdSkipped;

        /// <summary>
        /// 广告播放失败
        /// </summary>
        public Action OnAdFailed;

        /// <summary>
        /// 记录广告日志
        /// </summary>
        public Action<string> OnLog;

        #region 初始化

        /// <summary>
        /// 创建广告时调用初始化
        /// </summary>
        public abstract void Init();

        #endregion

        #region 播放

        /// <summary>
        /// 播放广告
        /// </summary>
        /// <param name="objs"></param>
        public abstract void PlayAd(params object[] objs);

        /// <summary>
        /// 广告是否可播放
        /// </summary>
        /// <param name="objs"></param>
        protected abstract bool IsAdvertAvailable(params object[] objs);

        #endregion

        #region 属性

        /// <summary>
        /// 广告音量
        /// </summary>
        /// <param name="enable"></param>
        public abstract void SetSoundEnabled(bool enable);

        #endregion

        #region 事件

        protected abstract void OnAdStartedEvent();
        protected abstract void AdPlayableEvent(bool playable);
        protected abstract void OnLogEvent(string content);

        protected abstract void OnAdSuccessedEvent();
        protected abstract void OnAdSkippedEvent();
        protected abstract void OnAdFailedEvent();

        #endregion

        #region Unity 生命周期

        public abstract void OnEnable();
        public abstract void OnDisable();

        #endregion

        /// <summary>
        /// The base class keeps no state of its own; the public Action fields start null until a
        /// caller sets them.
        /// </summary>
        protected Advert()
        {
        }

        /// <summary>
        /// 返回参数列表中对应的参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="index"></param>
        /// <param name="objs"></param>
        /// <returns></returns>
        protected virtual T GetParam<T>(int index, params object[] objs)
        {
            // Only the last argument can be read: any other index, or an index past the end,
            // returns default(T).
            if (index == objs.Length - 1)
            {
                var t = objs[index];
                // The type must match exactly, so a subclass or boxed value of a different type
                // gives default(T).
                if (t.GetType() == typeof(T))
                {
                    return (T) t;
                }
            }
            return default(T);
        }

    }
}
