// Scene "mul_main": the multiplayer race.
namespace GameHost
{
    public static class RaceScene
    {
        public static void Setup()
        {
        }
    }
}
