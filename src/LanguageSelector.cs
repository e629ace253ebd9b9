/*
 * Language dialog with one Image per language, where Arrange hooks the caller's OK and cancel
 * callbacks and camera into the base dialog.
 */
using System;
using WelleVo.Lorlabex.CoreUI.Scripts;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelector : DialogScript {
	public Image English;
	public Image Italian;
	public Image French;
	public Image Portugues;
	public Image German;
	public Image Spanish;
	public Image Turkish;

	public void LanguageClicked(string lang){
	}
	public void Arrange(Action okButtonClicked, Action onCancelButtonClicked, Camera uiCamera)
	{
		
		// Using += adds to any handlers already there, so calling Arrange twice subscribes the
		// callbacks twice.
		OnOkButtonClickedEvents += okButtonClicked;
		OnCancelButtonClickedEvents += onCancelButtonClicked;
		
		if (DialogCanvas != null)
		{
			DialogCanvas.GetComponent<Canvas>().worldCamera = uiCamera;
		}
	}
	
}
