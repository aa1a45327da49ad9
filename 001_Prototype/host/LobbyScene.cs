// Scene "lobby": the LAN and online lobby, the ticket store and referral codes.
namespace GameHost
{
    public static class LobbyScene
    {
        public static void Setup()
        {
        }
    }
}
