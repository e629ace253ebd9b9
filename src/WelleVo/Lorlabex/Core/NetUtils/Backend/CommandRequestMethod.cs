namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    /// <summary>
    /// How BackendCaller sends a command: POST puts the fields in a form, GET in the query.
    /// </summary>
    public enum CommandRequestMethod
    {
        Post,
        Get
    }
}
