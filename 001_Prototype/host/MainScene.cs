// Scene "main": the main menu, the five single-player modes, pause and the menu panels.
namespace GameHost
{
    public static class MainScene
    {
        public static void Setup()
        {
        }
    }
}
