using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Paints the scene in the current theme: walls in wallColor, camera backgrounds in camboxColor,
/// accents in trailColor.
/// </summary>
public class color_manager : MonoBehaviour
{
    public SpriteRenderer[] walls;
    public Camera[] cameras;
    public Graphic[] accents;

    public void setcolor()
    {
        ThemeData theme = theme_manager.ThemeManager.currentThemeData;
        foreach (SpriteRenderer w in walls) w.color = theme.wallColor;
        foreach (Camera c in cameras) c.backgroundColor = theme.camboxColor;
        foreach (Graphic g in accents) g.color = theme.trailColor;
    }
}
