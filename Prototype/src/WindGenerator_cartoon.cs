using UnityEngine;

/// <summary>
/// The wind lines that grow with the streak; opacity is given from 0 to 255.
/// </summary>
public class WindGenerator_cartoon : MonoBehaviour
{
    public static WindGenerator_cartoon WindManager;

    public SpriteRenderer[] windLines;

    void Awake()
    {
        WindManager = GetComponent<WindGenerator_cartoon>();
    }

    public void UpdateOpacity(float opacity)
    {
        foreach (SpriteRenderer line in windLines)
        {
            line.color = new Color(line.color.r, line.color.g, line.color.b, opacity / 255f);
        }
    }
}
