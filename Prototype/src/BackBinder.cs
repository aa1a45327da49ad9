/*
 * Maps the device back key to an action chosen by the current screen. Each screen calls setState
 * when it opens, and Update checks Escape once a frame and dispatches to the single instance of
 * the matching game, theme, lobby, store or multiplayer manager. The states must be kept in step
 * with what is on screen, because the key acts only on the last state that was set.
 */
using UnityEngine;

/// <summary>
/// What the device back key does: each screen sets the state it is in, and the key acts on it.
/// </summary>
public class BackBinder : MonoBehaviour
{
    public enum UIState { NONE, MAIN, PAUSE, UNPAUSE, GAMEOVER, GAMEMODES, THEMES, MULLOBBY, MULPAUSE, MULUNPAUSE, MULSTORE }

    public static BackBinder _instance;
    /// <summary>
    /// The default is MAIN, so back on the first screen quits until some screen sets another state.
    /// </summary>
    public UIState state = UIState.MAIN;

    void Awake()
    {
        _instance = GetComponent<BackBinder>();
        DontDestroyOnLoad(gameObject);
    }

    public void setState(UIState s)
    {
        state = s;
    }

    void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }
        // NONE has no case, so the key does nothing in that state.
        switch (state)
        {
            case UIState.MAIN:
                Application.Quit();
                break;
            // UNPAUSE means play is running, so back pauses it; PAUSE is the reverse. MULPAUSE and
            // MULUNPAUSE follow the same pattern for the race.
            case UIState.UNPAUSE:
                player_mover.PlayerMover.Pause();
                break;
            case UIState.PAUSE:
                player_mover.PlayerMover.initUnpause();
                break;
            case UIState.GAMEOVER:
                player_mover.PlayerMover.Restart();
                break;
            case UIState.GAMEMODES:
                GameModeManager._instance.CollapseModeHud();
                break;
            case UIState.THEMES:
                theme_manager.ThemeManager.Collapse();
                break;
            case UIState.MULLOBBY:
                // This invokes the lobby's own back button, so the key does exactly what pressing
                // that button does.
                Prototype.NetworkLobby.LobbyManager.s_Singleton.backButton.onClick.Invoke();
                break;
            case UIState.MULSTORE:
                TicketStoreManager._instance.ToggleStore(false);
                break;
            case UIState.MULPAUSE:
                Legend._instance.UnPause();
                break;
            case UIState.MULUNPAUSE:
                Legend._instance.pauseGame();
                break;
        }
    }
}
