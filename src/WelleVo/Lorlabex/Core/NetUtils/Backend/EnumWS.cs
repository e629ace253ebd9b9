/*
 * State starts at 1, so default(State) has no name; BackendCallResult defaults to NO_INTERNET.
 */
namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
    public enum State : int { PreGame = 1, InGame = 2, EndGame = 3, General = 4 }
    public enum BackendCallResult { NO_INTERNET, TIMEOUT, ERROR, SUCCESS }
}
