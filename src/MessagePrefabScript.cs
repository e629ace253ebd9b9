/*
 * Fills one mail row with a notice's subject, content and award icons, and on OK sends that
 * notice's id through the network module, whose callback rebuilds the inbox. ArrangeRow must run
 * before the OK click, because the click reads the notice it stores.
 */
using System;
using WelleVo.Lorlabex.CoreUI.Scripts.MapUi;
using UnityEngine;
using UnityEngine.UI;

public class MessagePrefabScript : MonoBehaviour
{
	public GameObject AwardImageGameObject;
	public GameObject AwardImageParent;
	public Text ContenText;
	public Text SubjecText;
	public Button OkButton;
	private WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages.MailNotice _mailNotice;
	private static Action cachedCallback;

	public void ArrangeRow(WelleVo.Lorlabex.Core.NetUtils.Backend.ValueObjects.Packages.MailNotice mailNotice)
	{
		this._mailNotice = mailNotice;
		this.SubjecText.text = mailNotice.Subject;
		this.ContenText.text = mailNotice.Content;
		// A null award list leaves the row without icons.
		if (mailNotice.Awards != null)
		{
			for (int i = 0; i < mailNotice.Awards.Count; i++)
			{
				this.CreateAwardImage(mailNotice.Awards[i], 0);
			}
		}
	}

	public void CreateAwardImage(net.Domain.AwardItem item, int num = 0)
	{
		GameObject awardGo = UnityEngine.Object.Instantiate<GameObject>(this.AwardImageGameObject);
		// Passing false keeps the prefab's local transform relative to the parent instead of its
		// world position.
		awardGo.transform.SetParent(this.AwardImageParent.transform, false);
		awardGo.transform.localScale = Vector3.one;
		AwardImage awardImage = awardGo.GetComponent<AwardImage>();
		// A nonzero num shows a gold amount instead of the item; ArrangeRow always passes 0.
		if (num != 0)
		{
			awardImage.SetGold(num);
		}
		else
		{
			awardImage.SetAward(item);
		}
	}

	public void OnOkButtonClicked()
	{
		// Disabling the button first stops repeated clicks from sending the same notice id again.
		this.OkButton.interactable = false;
		UnityEngine.Debug.Log("OnOkButtonClicked ---------------------------");
		net.pomelo.NetWorkModule.Instance.NoticeGet(this._mailNotice.Id, delegate
		{
			InboxPanelScript.Instance.InitInbox();
		});
	}
}
