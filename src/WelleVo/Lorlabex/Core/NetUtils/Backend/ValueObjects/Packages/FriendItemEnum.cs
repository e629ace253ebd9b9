/*
 * Friend message kinds with explicit codes 0 to 11, and friend item statuses with codes 0 to 3.
 */
using UnityEngine;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages
{
    public enum MessageType
    {
        AskForLife = 0,         
        AskForLifeOk = 1,         
        ReceiveLife = 2,          
        ReceiveLifeOk = 3,         
        AddFriend = 4,          
        AddFriendOk = 5,         
        AddFriendNo = 6,         
        System = 7,            
        SystemOk = 8,
        ReceiveMax = 9,          
        SendMax = 10,          
        Unknow = 11
    }
    public enum FriendItemStatus
    {
        /// <summary>
        /// Del_Check's value 3 equals Check | Del, although the enum carries no Flags attribute.
        /// </summary>
        Nor=0,Check=1,Del=2,Del_Check=3
    }
}
