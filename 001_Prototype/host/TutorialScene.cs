// Scene "tutorial": the tutorial.
namespace GameHost
{
    public static class TutorialScene
    {
        public static void Setup()
        {
        }
    }
}
