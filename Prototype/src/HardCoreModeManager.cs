using UnityEngine;

/// <summary>
/// Hardcore: a classic run at a higher top speed among full-size obstacles from the start; and the
/// lock on the mode's button.
/// </summary>
public class HardCoreModeManager : MonoBehaviour
{
    public static HardCoreModeManager _instance;

    public player_mover pm;
    public GameObject lockedSprite, hardcoreModeText;
    public float hardcoreMaxSpeed = 7f;
    public float hardcoreObstacleSize = 0.25f;

    void Awake()
    {
        _instance = GetComponent<HardCoreModeManager>();
    }

    /// <summary>
    /// Unlocked by a streak best of 200, or by the unlock flag, as setHardcoreMode checks.
    /// </summary>
    public void setHardcoreButtonStuff()
    {
        if (PlayerPrefs.GetInt("streak_best") >= 200 || GameModeManager._instance.HardcoreModeUnlock)
        {
            lockedSprite.SetActive(false);
            hardcoreModeText.SetActive(true);
        }
        else
        {
            lockedSprite.SetActive(true);
            hardcoreModeText.SetActive(false);
        }
    }

    public void activateHardcoreMode()
    {
        pm.MaxSpeed = hardcoreMaxSpeed;
        pm.ini_min = hardcoreObstacleSize;
        pm.ini_max = hardcoreObstacleSize;
    }
}
