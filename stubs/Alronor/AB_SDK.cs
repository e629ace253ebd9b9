// Stand-in for the Alronor SDK's game-state calls: nothing to tell outside a device.
namespace Alronor
{
    public static class AB_SDK
    {
        public static void PauseGame() { }
    }
}
