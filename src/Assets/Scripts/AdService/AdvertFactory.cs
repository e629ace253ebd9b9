/*
 * Picks one concrete Advert from the configured ad type and wraps it in a chained API. Init
 * creates and initialises the advert; ShowAd then starts playback and returns the factory so
 * success and failure listeners can be attached. Init must run before any other method, because
 * every other method uses the advert it creates.
 */
namespace Assets.Scripts.AdService
{
    public class AdvertFactory
    {
        private Advert _advert;

        public void Init()
        {
            switch (CalviTecConfig.Instance.AdvertType)
            {
                case AdvertType.UnityAds:
                    _advert = new UnityAd();
                    break;
                // Any type other than UnityAds falls back to the editor advert.
                default:
                    _advert = new EditerAd();
                    break;
            }
            _advert.Init();
        }

        /// <summary>
        /// 播放广告
        /// </summary>
        public AdvertFactory ShowAd()
        {
            _advert.PlayAd();
            return this;
        }

        /// <summary>
        /// 播放成功时执行
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public AdvertFactory AddSuccessedListener(System.Action action)
        {
            // Clearing first means the new listener replaces earlier ones rather than adding to
            // them, so only the latest caller is notified.
            _advert.OnAdSuccessed = null;
            _advert.OnAdSuccessed += action;
            return this;
        }

        /// <summary>
        /// 播放失败时执行
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        public AdvertFactory AddFailedListener(System.Action action)
        {
            _advert.OnAdFailed = null;
            _advert.OnAdFailed += action;
            return this;
        }

        public void OnEnable()
        {
            _advert.OnEnable();
        }

        public void OnDisable()
        {
            _advert.OnDisable();
        }
    }
}
