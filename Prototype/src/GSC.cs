/// <summary>
/// Game services constants: the achievement and leaderboard ids.
/// </summary>
public static class GSC
{
    /// <summary>
    /// These are the ids the game services know each achievement by; as const strings they are
    /// copied into every caller when it compiles, so a changed value needs all users rebuilt.
    /// </summary>
    public const string AC_FIRSTPLAY = "achievement_first_play";
    public const string AC_LEARNT = "achievement_learnt";
    public const string AC_FIRST_LOCK_OPENED = "achievement_first_lock_opened";
    public const string AC_UNLOCKER = "achievement_unlocker";
    public const string AC_SEEN_IT_ALL = "achievement_seen_it_all";
    /// <summary>
    /// Five streak achievements, one const each; nothing here ties an id to a streak length, so the
    /// condition for each lives with the code that reports it.
    /// </summary>
    public const string AC_STREAK_TYRO = "achievement_streak_tyro";
    public const string AC_STREAK_NOVICE = "achievement_streak_novice";
    public const string AC_STREAK_SAIYAN = "achievement_streak_saiyan";
    public const string AC_STREAK_MASTER = "achievement_streak_master";
    public const string AC_STREAK_GOD = "achievement_streak_god";
    public const string AC_SAFE_AND_STEADY = "achievement_safe_and_steady";
    public const string AC_RISKY_STREAKER = "achievement_risky_streaker";
    public const string AC_STREAKS_ON_THE_EDGE = "achievement_streaks_on_the_edge";
    public const string AC_THE_500_CLUB = "achievement_the_500_club";
    public const string AC_HOOKED = "achievement_hooked";
    public const string AC_ADDICTED = "achievement_addicted";
    public const string AC_VETERAN = "achievement_veteran";
    public const string AC_MASTER = "achievement_master";
    public const string AC_GOD = "achievement_god";

    /// <summary>
    /// Leaderboard ids: one for each of the classic, time attack, dash 500, streak and hardcore
    /// modes, and two more for most near misses and most streaks.
    /// </summary>
    public const string SINELINE_LEADERBOARD = "leaderboard_classic";
    public const string SINELINE_TIMEMODE_LEADERBOARD = "leaderboard_time_attack";
    public const string SINELINE_DASH500_LEADERBOARD = "leaderboard_dash_500";
    public const string SINELINE_STREAK_LEADERBOARD = "leaderboard_streak";
    public const string HARDCORE_LEADERBOARD = "leaderboard_hardcore";
    public const string SINELINE_MOST_NEARMISSES_LEADERBOARD = "leaderboard_most_nearmisses";
    public const string SINELINE_MOST_STREAKS_LEADERBOARD = "leaderboard_most_streaks";
}
