/// <summary>
/// The game server's endpoints; all take a form post with PASS and PLAYER_ID.
/// </summary>
public static class ServerURLS
{
    /// <summary>
    /// Every endpoint below is built on this base, so changing it moves all of them; both parts are
    /// const, so each URL is joined at compile time and copied into its callers.
    /// </summary>
    const string HOST = "http://gameserver.example/slmp/";

    public const string CHECK_PLAYER = HOST + "check_player.php";
    public const string INIT_PLAYER = HOST + "init_player.php";
    public const string BAN_STATUS_URL = HOST + "ban_status.php";

    public const string GET_TICKETS = HOST + "get_tickets.php";
    public const string INCREMENT_TICKETS = HOST + "increment_tickets.php";
    public const string TICKET_LOG_URL = HOST + "ticket_log.php";
    public const string GET_ADTS = HOST + "get_adts.php";
    public const string UPDATE_ADTS = HOST + "update_adts.php";

    public const string SAVE_REFERRAL_CODE_URL = HOST + "save_referral_code.php";
    public const string PROCESS_REFERRAL_CODE_URL = HOST + "process_referral_code.php";
    public const string PROCESS_THEME_REFERRAL = HOST + "process_theme_referral.php";
    public const string MARK_REFERRAL = HOST + "mark_referral.php";
    public const string GET_REFERS_URL = HOST + "get_refers.php";
    public const string CLAIM_REFERRAL_URL = HOST + "claim_referral.php";

    /// <summary>
    /// The one room endpoint, kept apart from the player, ticket and referral groups above it.
    /// </summary>
    public const string GET_ROOMS = HOST + "get_rooms.php";
}
