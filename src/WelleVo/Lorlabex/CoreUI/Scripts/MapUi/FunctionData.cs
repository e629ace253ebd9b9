namespace WelleVo.Lorlabex.CoreUI.Scripts.MapUi
{
    /// <summary>
    /// A function of the map that opens at a level.
    /// </summary>
    public class FunctionData
    {
        public string Name;
        public int OpenLevel;
    }
}
