/*
 * Serializable player profile; AvatarUrl is an optional field, so data saved without it still
 * deserializes.
 */
using System;

namespace WelleVo.Lorlabex.Core.DataHelpers
{
    [Serializable]
    public struct PlayerData
    {
        public string Nickname;

        [System.Runtime.Serialization.OptionalField]//backward compatibility
        public string AvatarUrl;

        public string Snstype;
    }
}
