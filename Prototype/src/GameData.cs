using UnityEngine;

/// <summary>
/// The player's data as the referral and reward screens read it, kept in step with the PlayerPrefs
/// keys the game uses: playerId, total, and the theme keys a claimed theme is stored under.
/// </summary>
[CreateAssetMenu]
public class GameData : ScriptableObject
{
    public class PlayerProfile
    {
        public string pid => PlayerPrefs.GetString("playerId");
    }

    public PlayerProfile currentPlayer = new PlayerProfile();

    public int total => PlayerPrefs.GetInt("total");

    public bool isFirstTimeOnlineMultiplayer
    {
        get => PlayerPrefs.GetInt("first time online multiplayer") == 1;
        set => PlayerPrefs.SetInt("first time online multiplayer", value ? 1 : 0);
    }

    // A referral theme stays on offer until it is claimed under its key.
    public bool isPaddlePopUnlocked => PlayerPrefs.GetInt("paddlepop") == 0;
    public bool isTronUnlocked => PlayerPrefs.GetInt("tron") == 0;
    public bool isFalconUnlocked => PlayerPrefs.GetInt("falcon") == 0;
}
