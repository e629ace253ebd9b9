using System.Linq;
using net.pomelo;
using UnityEngine;
using UnityEngine.UI;

namespace WelleVo.Lorlabex.CoreUI.Scripts.Dialogs
{
    /// <summary>
    /// The redeem-code dialog of the settings: OK sends the typed code to the server. A redeemed
    /// code's awards are credited and shown once the dialog has closed; for an empty, unknown or
    /// used code the dialog stays open with the server's answer.
    /// </summary>
    public class ExchangeDialogScript : DialogScript
    {
        public Text Title;
        public InputField Code;
        public Text Message;

        public override void OkClicked()
        {
            PlayClick();
            PomeloHelper.CdKey(Code.text, awards => Loom.QueueOnMainThread(() =>
            {
                string attachment = "[" + string.Join(",", awards.Select(a => "{\"" + a.PropId + "\":" + a.PropNum + "}")) + "]";
                NetWorkModule.Instance.AddProp(attachment);
                CloseAndExecute(() => CurrentDialogManager.ShowAttachmentCdkeyDialog("CDKEY", 0, attachment));
            }), answer => Loom.QueueOnMainThread(() => Message.text = answer));
        }
    }
}
