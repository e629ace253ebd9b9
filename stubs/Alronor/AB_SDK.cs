// Stand-in for the Alronor SDK: its game-state call, and the login calls a channel's adapter makes. Off a
// device with the operator's service there is nothing to tell and no one logs in.
namespace Alronor
{
    public class AB_SDK
    {
        public static readonly AB_SDK ME = new AB_SDK();

        public static void PauseGame() { }

        public void LoginGame(string authInfo) { }

        public void LoginAuthInfo(string uuid) { }
    }

    /// <summary>What a channel's SDK adapter is to the Alronor SDK.</summary>
    public interface I_SDK { }
}
