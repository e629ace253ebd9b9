using System;
using System.Collections.Generic;
using FendeNor.Lorlabex.Core.BoosterOperations;
using WelleVo.Lorlabex.Core;
using WelleVo.Lorlabex.Core.DataHelpers;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
    /// <summary>
    /// Picks friends to ask for help (a life): all are picked at first; send hands the picked ones
    /// and the help type to the caller.
    /// </summary>
    public class AskForHelpDialogScript : DialogScript
    {
        public Text Title;
        public Text Friends;

        [HideInInspector] public FriendData[] SelectedFriends;

        public void ArrangePopup(FriendData[] gameFriends, FriendData[] allFriends, Camera dialogCamera,
            Action<FriendData[], HelpType> onSendClicked, string title, HelpType helpType)
        {
            Arrange(dialogCamera, () => onSendClicked(SelectedFriends, helpType), null);
            SelectedFriends = allFriends;
            Title.text = title;
            var names = new List<string>();
            foreach (var friend in allFriends)
            {
                names.Add(friend.Name);
            }
            Friends.text = string.Join("\n", names.ToArray());
        }
    }
}
