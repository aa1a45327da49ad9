using UnityEngine;

/// <summary>
/// The race's feedback button: a mail to the developer.
/// </summary>
public static class FeedBackManager
{
    public static void initFeedback()
    {
        Application.OpenURL("mailto:feedback@games.example?subject=Multiplayer%20feedback");
    }
}
