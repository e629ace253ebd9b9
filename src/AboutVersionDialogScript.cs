/*
 * Runs a settings and about dialog. Awake shows one of two child containers based on the
 * configured channel, and Wire attaches click handlers. Init fills the labels from the player
 * singleton and translations, and sets the mute button images from the stored flags. Each mute
 * toggle flips a stored nullable flag, saves it, redraws the button images and toggles the audio
 * manager one frame later. The navigation handlers close this dialog before opening another, and
 * Logoff destroys persistent objects and loads the Login scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using SceneManager = UnityEngine.SceneManagement.SceneManager;
using UnityEngine.UI;
using net.Domain;
using WelleVo.Lorlabex.Core.Helpers;
using WelleVo.Lorlabex.CoreUI.Scripts;
using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;
using WelleVo.Lorlabex.CoreUI.Scripts.Helpers;
using WelleVo.MatchEngine.Libs.DataStore;
using WelleVo.Utils;
using ShortAudioEffectType = WelleVo.Lorlabex.CoreUI.Scripts.AnimationQueue.ShortAudioEffectType;

/// <summary>
/// Extends DialogScript, and uses its Wire, CloseAndExecute and CurrentAudioManager.
/// </summary>
public class AboutVersionDialogScript : DialogScript
{
	public Image UserImage;
	public Text UserNameText;
	public Text UserIdText;
	public Text QQText;
	public Text WeChatText;
	public Text VersionText;

	public Text CallNumText;

	public DialogManager CurrentDialogManager;

	public GameObject MuteMusicButton;

	public GameObject MuteSoundButton;

	public TMPro.TextMeshProUGUI ExchageButtonText;
	public TMPro.TextMeshProUGUI QuitGameButtonText;



	/// <summary>
	/// Both containers are found by child name in Awake, and exactly one of them is left active.
	/// </summary>
	private Transform _egameContainer;
	private Transform _woContainer;

	private void Awake()
	{


		_egameContainer = this.gameObject.GetChild("EgameContainer");
		_woContainer = this.gameObject.GetChild("WoContainer");
		// Only the exact string "egame" selects the egame container; any other value, including
		// null, shows the other one.
		bool isEgame = CalviTecConfig.Instance.Channel == "egame";
		_woContainer.gameObject.SetActive(!isEgame);
		_egameContainer.gameObject.SetActive(isEgame);
	}	
	
	/// <summary>
	/// The prefab wires these buttons in the editor; here they are wired in code when the dialog
	/// first shows, each on an object of the button's name.
	/// </summary>
	protected override void Wire()
	{
		base.Wire();
		AddButton(MuteMusicButton, ToggleMusic);
		AddButton(MuteSoundButton, ToggleSound);
		// A fresh object has no parent, so AddButton attaches it to this dialog; objects that
		// already have a parent stay where they are.
		AddButton(new GameObject("Exchange"), ExchangeButtonClicked);
		AddButton(new GameObject("ResetName"), ResetName);
		AddButton(new GameObject("About"), AboutClicked);
		AddButton(new GameObject("Logoff"), Logoff);
	}

	private void AddButton(GameObject go, UnityEngine.Events.UnityAction onClick)
	{
		if (go.transform.parent == null)
		{
			go.transform.SetParent(transform, false);
		}
		// An existing Button component is reused, and one is added only when the object lacks it.
		Button button = go.GetComponent<Button>() ?? go.AddComponent<Button>();
		button.onClick.AddListener(onClick);
	}

	public void Init()
	{
		AboutVersion version = NPlayer.Instance.VersionData;

		// The translated prefix and the value are joined with no separator added.
		UserNameText.text = TranslationHelper.Instance.GetTextValue("VersionName") + NPlayer.Instance.PlayerName;
		UserIdText.text = TranslationHelper.Instance.GetTextValue("VersionID") + NPlayer.Instance.PlayerId.ToString();
		ExchageButtonText.text = TranslationHelper.Instance.GetTextValue("VersionExchage");
		// Unlike the labels above, this text is a fixed literal and is not looked up through
		// TranslationHelper.
		QuitGameButtonText.text = "更多游戏";

		WeChatText.text = "XXXXX";
		VersionText.text = Constants.ClientVersion;

		// A null stored value counts as not muted, because the checks below compare against true.
		bool? isMuteMusic = (bool?)Services.GetDataService().GetValue(DataStoreKey.MuteMusic);
		bool? isMuteSound = (bool?)Services.GetDataService().GetValue(DataStoreKey.MuteSound);


		LogManager.Debug(LogTags.DIALOG, "SettingsManager > Music:{0} Sound:{1}", !isMuteMusic,!isMuteSound);


		ToggleButtonImage music = MuteMusicButton.GetComponent<ToggleButtonImage>();
		if (music != null && music.ToggleImage != null)
		{

			// When muted, the overlay is shown and the base Image is hidden; when not muted, the
			// reverse happens, so only one of them is visible.
			music.ToggleImage.gameObject.SetActive(isMuteMusic == true);

			var musicImage = music.GetComponent<Image>();
			musicImage.enabled = isMuteMusic != true;
		}

		ToggleButtonImage sound = MuteSoundButton.GetComponent<ToggleButtonImage>();
		if (sound != null && sound.ToggleImage != null)
		{

			sound.ToggleImage.gameObject.SetActive(isMuteSound == true);

			var soundImage = sound.GetComponent<Image>();
			soundImage.enabled = isMuteSound != true;
		}
	}

	public void ToggleMusic()
	{
		
		CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.ButtonClickClip);

		bool? isMuteMusic = (bool?)Services.GetDataService().GetValue(DataStoreKey.MuteMusic);
		// Null counts as false, so null or false becomes true and true becomes false; the result
		// is never null.
		bool? newMuteMusic = !(isMuteMusic == true);
		Services.GetDataService().SetValue(DataStoreKey.MuteMusic, newMuteMusic);

		Services.GetDataService().Save();
		// Logs the enabled state, which is the inverse of the new mute flag.
		LogManager.Debug(LogTags.DIALOG, "SettingsManager > Toggle Music:{0} ", !newMuteMusic.Value) ;

		ToggleButtonImage music = MuteMusicButton.GetComponent<ToggleButtonImage>();
		if (music != null && music.ToggleImage != null)
		{

			music.ToggleImage.gameObject.SetActive(newMuteMusic == true);

			var musicImage = music.GetComponent<Image>();
			musicImage.enabled = newMuteMusic != true;
		}

		
		// The click effect is requested first, and CurrentAudioManager.Toggle runs one frame later
		// through ToggleAudio.
		StartCoroutine(ToggleAudio());

	}

	IEnumerator ToggleAudio()
	{
		yield return null;
		CurrentAudioManager.Toggle ();
	}


	/// <summary>
	/// Works like ToggleMusic but uses the sound flag; both end with the same argument-free Toggle
	/// call.
	/// </summary>
	public void ToggleSound()
	{
		CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.ButtonClickClip);

		bool? isMuteSound = (bool?)Services.GetDataService().GetValue(DataStoreKey.MuteSound);
		bool? newMuteSound = !(isMuteSound == true);
		Services.GetDataService().SetValue(DataStoreKey.MuteSound, newMuteSound);

		Services.GetDataService().Save();
		LogManager.Debug(LogTags.DIALOG, "SettingsManager > Toggle Sound:{0} ", !newMuteSound.Value);

		ToggleButtonImage sound = MuteSoundButton.GetComponent<ToggleButtonImage>();
		if (sound != null && sound.ToggleImage != null)
		{

			sound.ToggleImage.gameObject.SetActive(newMuteSound == true);

			var soundImage = sound.GetComponent<Image>();
			soundImage.enabled = newMuteSound != true;
		}

		StartCoroutine(ToggleAudio());
	}

	public void ExchangeButtonClicked()
	{
		// The click effect and the next dialog are passed to CloseAndExecute instead of running
		// immediately.
		CloseAndExecute (() => {
			CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.ButtonClickClip);
			CurrentDialogManager.ShowExchangeDialog();

		});
	}
	 
	public void ResetName()
	{
		CloseAndExecute (() => {
			CurrentAudioManager.PlayShortAudioEffect(ShortAudioEffectType.ButtonClickClip);
			CurrentDialogManager.ShowResetName();
		});


	}
	public void AboutClicked()
	{
		CloseAndExecute (() => {
			// Unlike the two handlers above, this one plays no click effect, and both callbacks it
			// passes are empty.
			CurrentDialogManager.ShowDisclaimerDialog(() => {}, () => {});
		});
		
	}

	public void MoreGame()    //android more game entrance
	{

		// Creates a Java object of the named class, calls its moreGame method and then disposes
		// the proxy; this works only on an Android player.
		AndroidJavaObject adapter = new AndroidJavaObject("com.calvitec.solvonor.qa.sdk.Adapter");
		adapter.Call("moreGame");
		adapter.Dispose();
	}

	public void Logoff()
	{

		StartCoroutine(WaitLoadLevelComplete());

	}

	IEnumerator WaitLoadLevelComplete()
	{
		// Persistent objects are destroyed before the load, and Single mode also unloads the
		// current scene.
		DontDestroy.Instance.DestroyAll();
		string toSceneName = "Login";

		// The async operation is not kept; completion is detected by comparing the active scene
		// with the scene looked up by name.
		SceneManager.LoadSceneAsync (toSceneName, LoadSceneMode.Single);

		// Wait for the scene to be loaded.
		while (SceneManager.GetActiveScene () != SceneManager.GetSceneByName(toSceneName))
		{
			yield return null;
		}

	}		


	public void OnReset()
	{

		// Changes no state in this dialog; its only effect is the call to Constants.resetTest.
		Constants.resetTest();

	}
	
}
