/*
 * UI row for one mail, filled by one of two UpdateData overloads. A MailNotice row acts through
 * OnBtnClick, which opens a gift or message dialog whose close callback destroys the row. A
 * BaseMail row wires ReadMessage to okBtn. That call asks the server to receive the mail by its
 * concrete type, and on success ShowMailMessage marks it handled, shows its attachment or text,
 * and swaps the button for the success marker. UpdateData must run before either click path, since
 * both read the stored mail.
 */
using UnityEngine;
using UnityEngine.UI;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects;
using WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages;
using WelleVo.Lorlabex.Core.Helpers;
using DG.Tweening;
using TMPro;
using net.pomelo;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;


public class mymSystemItem : MonoBehaviour
{
    #region Fields
    public Text titleText;
    public Text descText;
    public Text timeText;
    public TextMeshProUGUI btnText;
    public Button okBtn;
    public Button okButton;
    public Image ImageGou;
    public Image TypeImage;
    public Sprite[] type;
    MailNotice _data;
    BaseMail _bMail;
    int _messageId;
    public GameObject _Successed;
    #endregion


    #region Properties
    /// <summary>
    /// Valid only after UpdateData(MailNotice) has stored _data, otherwise the read throws.
    /// </summary>
    bool HasAwards
    {
        get { return _data.Awards.Count > 0; }
    }
    #endregion

    #region Methods
    public void OnBtnClick()
    {
        if (_data.Awards.Count > 0)
        {
            string title = TranslationHelper.Instance.GetTextValue("GetGiftItemTitleLabel");            
            SdkUIHelper.Instance.getDialogManager().ShowGetGiftDialog(Destroy, _data, title, true);
        }
        else
        {
            SdkUIHelper.Instance.getDialogManager().ShowMessageDialog(null, Destroy, _data.Subject, _data.Content);
        }
    }

    public void UpdateData(MailNotice data)
    {
        // The row is reset before the null check, so a null notice still leaves the button visible
        // and the marker hidden.
        okBtn.gameObject.SetActive(true);
        _Successed.SetActive(false);
        Debug.Log(" update   data is null "+(data == null));
        if (data == null)
            return;
        _data = data;
        _messageId = _data.Id;
        name = _messageId.ToString();        
        descText.text = _data.Content;
        // Previews at most seven characters, e.g. "Hello world" (11) becomes "Hello w...", while
        // "Hi there" (8) becomes "Hi ther...".
        descText.text = descText.text.Length > 7 ? descText.text.Substring(0, 7) + "..." : descText.text;
        btnText.text = HasAwards ? TranslationHelper.Instance.GetTextValue("strClaim") : TranslationHelper.Instance.GetTextValue("mymSystemItemCheck");       
        // Needs at least two sprites: index 0 marks rows with awards, index 1 rows without.
        TypeImage.sprite = !HasAwards ? type[1] : type[0];
    }

    /// <summary>
    /// 个人邮件 全局邮件
    /// </summary>
    /// <param name="bMail"></param>
    public void UpdateData(BaseMail bMail)
    {
        _bMail = bMail;
        titleText.text = _bMail.subject;
        descText.text = _bMail.content;
        timeText.gameObject.SetActive(false);
        if (!string.IsNullOrEmpty(_bMail.attachment))
        {
            btnText.text = TranslationHelper.Instance.GetTextValue("strClaim");                   
        }
        else
        {
            btnText.text = TranslationHelper.Instance.GetTextValue("mymSystemItemCheck");          
        }
        // A missing isDelete counts as not yet handled.
        bool isDelete =  (_bMail.isDelete.HasValue) ?  _bMail.isDelete.Value : false;
        okBtn.gameObject.SetActive((!isDelete));
        _Successed.SetActive(isDelete);
        // ShowMailMessage removes this listener after the server confirms, so a handled mail
        // cannot be sent again from this row. A row updated again keeps one listener.
        okBtn.onClick.RemoveListener(ReadMessage);
        okBtn.onClick.AddListener(ReadMessage);
    }


    /// <summary>
    /// Only JMail and JGlobalMail are sent to the server; any other subtype or a null mail does
    /// nothing. On error the message is only logged and the listener stays attached, so the button
    /// can be pressed again.
    /// </summary>
    void ReadMessage()
    {     
        if (_bMail != null)
        {        
            if (_bMail is JMail)
            {
                PomeloHelper.ReceiveJMail(_bMail.id, result =>
                {
                    // The callback reads the _bMail field when the reply arrives, not the value at
                    // request time.
                    ShowMailMessage(_bMail);
                }, err =>
                {
                    Debug.Log("read message : " + err);
                });;
            }
            else if (_bMail is JGlobalMail)
            {
                PomeloHelper.ReceiveGlobalMail(_bMail.id, result =>
                {
                    ShowMailMessage(_bMail);
                }, err =>
                {
                    Debug.Log("read message : " + err);
                });;
            }
        }
    }

    private void ShowMailMessage(BaseMail mail)
    {
        okBtn.onClick.RemoveListener(ReadMessage);
        // Flags the mail object itself, so a later UpdateData with the same object shows the row
        // as handled.
        mail.isDelete = true;
        if (!string.IsNullOrEmpty(mail.attachment))
        {
            NetWorkModule.Instance.AddProp(_bMail.attachment);
            DialogManager.Instance.ShowAttachmentCdkeyDialog(string.Empty, 0, _bMail.attachment, null);
        }
        else
        {
            DialogManager.Instance.ShowMessageDialog(null, null, _bMail.subject, _bMail.content);
        }

        okBtn.gameObject.SetActive(false);
        _Successed.SetActive(true);
    }

    /// <summary>
    /// Parameterless wrapper so Object.Destroy on the whole row can serve as a dialog callback.
    /// </summary>
    void Destroy()
    {
        Destroy(gameObject);
    }
    #endregion
}
