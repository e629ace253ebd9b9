/*
 * Fills a dialog popup with an optional camera, cancel handler, title and body text, turning
 * escaped line breaks in the body into real ones.
 */
using UnityEngine;
using UnityEngine.UI;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;
using WelleVo.Lorlabex.CoreUI.Scripts;
using System;

public class RuleDialogScript : DialogScript{

	public Text Title;
	public Text ContextText;

	[HideInInspector]
	public DialogManager CurrentDialogManager;

	public void OnDisable()
	{
	
	}
	
	public void ArrangePopup(Camera dialogCamera, Action onCancelButton, string text = null, string title = null)
	{
		if(dialogCamera != null)
		{
			DialogCanvas.GetComponent<Canvas>().worldCamera = dialogCamera;
		}
		
		if(onCancelButton!= null)
		{
			// Each call adds the handler again, so repeated calls with the same action make it run
			// more than once.
			OnCancelButtonClickedEvents += onCancelButton;   
		}
		
		if(title != null)
		{
			Title.text = title;
		}
		
		// A null text leaves the current body text unchanged.
		if(text == null)
		{
			return ;
		}
		
		// Literal backslash-r and backslash-n sequences become real line breaks, then every space
		// is removed.
		text = text.Replace("\\r", "\r");
		text = text.Replace("\\n", "\n");
		text = text.Replace(" ", string.Empty);
		ContextText.text = text;
	}
}
