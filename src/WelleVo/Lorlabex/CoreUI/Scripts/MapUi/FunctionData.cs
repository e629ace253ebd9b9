namespace WelleVo.Lorlabex.CoreUI.Scripts.MapUi
{
    /// <summary>
    /// A function of the map, named in the dialog that shows it unlocked.
    /// </summary>
    public class FunctionData
    {
        public string Name;
    }
}
