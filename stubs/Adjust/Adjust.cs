// Stand-in for the Adjust SDK's configuration and event objects, which the game's editor bridge only
// passes along; nothing is tracked.
namespace com.adjust.sdk
{
    public class AdjustConfig { }

    public class AdjustEvent { }
}
