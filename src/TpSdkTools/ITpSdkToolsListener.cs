/*
 * Callbacks for login success, cancel, error, logout and user details; all but cancel carry a JSON
 * string.
 */
namespace TpSdkTools
{
    public interface ITpSdkToolsListener
    {
        void onTipcatLoginSuccess(string jsonStr);
        void onTipcatLoginCancel();
        void onTipcatLoginError(string jsonStr);
        void onTipcatLogout(string jsonStr);
        void onTipcatUserDetailInfo(string jsonStr);
    }

}
