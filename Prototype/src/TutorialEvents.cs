using UnityEngine;

/// <summary>
/// The new player's tutorial overlay on the main menu. Its animation holds the menu's line still;
/// when the animation is stopped, enableMove lets the line move again.
/// </summary>
public class TutorialEvents : MonoBehaviour
{
    public static TutorialEvents _instance;

    void Awake()
    {
        _instance = GetComponent<TutorialEvents>();
    }

    public void enableMove()
    {
        start_game._instance.moveInMenuScene = true;
    }
}
