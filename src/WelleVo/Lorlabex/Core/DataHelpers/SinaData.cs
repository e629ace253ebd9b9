    /*
     * Serializable Sina account id, access token and app key, plus the display name and image URL.
     */
    using System;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
    [Serializable]
    public struct SinaData
    {
        public string SinaId;
        public string AccessToken;
        public string AppKey;

        public string NickName;
        public string ImageUrl;
    }

}
