/*
 * Dims an obstacle's sprites and turns off its colliders, working through the two public arrays.
 */
using UnityEngine;

public class obstacleHelper : MonoBehaviour
{

    public static obstacleHelper _instance;
    private void Awake()
    {
        _instance = GetComponent<obstacleHelper>();
    }

    public SpriteRenderer[] sprites;
    public Collider[] colliders;

    public void initLists()
    {
    }

    /// <summary>
    /// Alpha is lowered by byAlpha on a 0–255 scale: the default 160 takes about 0.63 off each
    /// sprite's alpha, and repeated calls keep subtracting.
    /// </summary>
    public void reduceObstcaleOpactity(float byAlpha = 160f)
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].color -= new Color(0, 0, 0, byAlpha / 255);
        }
    }

    public void disableAllColliders()
    {
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = false;
        }
    }
}
