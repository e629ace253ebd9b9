using UnityEngine;
using UnityEngine.UI;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;

/// <summary>
/// One mailbox row for a friend's message: a life to take or an ask for one. OK marks it accepted
/// and sends the accepted ones to the server.
/// </summary>
public class mymLivesItem : MonoBehaviour
{
    #region Fields
    public Text titleText;
    public Text descText;
    public Button okBtn;
    public GameObject _Successed;
    Message _message;
    #endregion

    #region Methods
    public void UpdateData(Message message)
    {
        _message = message;
        name = message.Id.ToString();
        titleText.text = message.NickName;
        descText.text = TranslationHelper.Instance.GetTextValue(message.MessageType == MessageType.AskForLife ? "strAskForLife" : "strReceiveLife");
        okBtn.gameObject.SetActive(true);
        _Successed.SetActive(false);
        okBtn.onClick.AddListener(Accept);
    }

    void Accept()
    {
        okBtn.onClick.RemoveListener(Accept);
        _message.MessageType = _message.MessageType == MessageType.AskForLife ? MessageType.AskForLifeOk : MessageType.ReceiveLifeOk;
        MyMessageDataHelper.BulkOpt();
        okBtn.gameObject.SetActive(false);
        _Successed.SetActive(true);
    }
    #endregion
}
