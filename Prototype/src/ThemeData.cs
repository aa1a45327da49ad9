/*
 * Stores one visual theme as a ScriptableObject asset: a name, a player sprite, and wall, trail
 * and cambox colors.
 */
using UnityEngine;

/// <summary>
/// CreateAssetMenu lets new theme assets be made from Unity's Create menu.
/// </summary>
[System.Serializable]
[CreateAssetMenu]
public class ThemeData : ScriptableObject
{
    [SerializeField]
    public string themeName;
    [SerializeField]
    public Sprite playerSprite;
    [SerializeField]
    public Color wallColor;
    [SerializeField]
    public Color trailColor;
    [SerializeField]
    public Color camboxColor;
}
