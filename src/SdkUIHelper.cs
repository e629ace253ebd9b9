using WelleVo.Lorlabex.CoreUI.Scripts.Dialogs;

/// <summary>
/// What the SDK callbacks show: tips and the dialog manager of the scene.
/// </summary>
public class SdkUIHelper
{
    private static SdkUIHelper _instance;

    public static SdkUIHelper Instance
    {
        get { return _instance ?? (_instance = new SdkUIHelper()); }
    }

    public void showTips(string tips, float duration = 2f)
    {
        DialogManager.Instance.ShowTips(tips, duration);
    }

    public DialogManager getDialogManager()
    {
        return DialogManager.Instance;
    }
}
