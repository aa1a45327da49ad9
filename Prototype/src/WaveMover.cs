/*
 * Slides an object rightward at a fixed speed and loops it: once it reaches the right edge, it
 * clears its trail, gets a new random theme and jumps back to the left edge. Start applies the
 * first theme, then waits a random delay before setting canMove, which Update checks before
 * moving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class WaveMover : MonoBehaviour
{
    public GameObject selfBody;
    private bool canMove;

    public Transform leftEdge;
    public Transform rightEdge;
    public ThemeData[] allThemes;

    public float speed = 2f;
    public float delayInitMin = 1f;
    public float delayInitMax = 2f;

    IEnumerator Start()
    {
        setWaveProperties();
        // With the defaults of 1 and 2, the +1 widens the range, so the delay falls between 1 and
        // 3 seconds.
        yield return new WaitForSeconds(Random.Range(delayInitMin, delayInitMax+1));
        canMove = true;
    }
    
    void Update()
    {
        if (canMove)
        {
            transform.position = new Vector3(transform.position.x + speed * Time.deltaTime,
                                             transform.position.y, 0);

            if (transform.position.x >= rightEdge.position.x)
            {
                // The trail is cleared before the jump so it does not draw a streak across the
                // screen to the left edge.
                selfBody.GetComponent<TrailRenderer>().Clear();
                setWaveProperties();
                transform.position = leftEdge.position;
            }
        }
    }

    public void setWaveProperties()
    {
        // The integer Random.Range excludes its maximum, so the index stays within allThemes.
        int randomIndex = Random.Range(0, allThemes.Length);
        selfBody.GetComponent<SpriteRenderer>().sprite = allThemes[randomIndex].playerSprite;
        selfBody.GetComponent<TrailRenderer>().colorGradient = returnTrailGradient(allThemes[randomIndex].trailColor);
    }

    /// <summary>
    /// Both keys share one colour and full alpha, so the trail is a single solid, opaque colour.
    /// </summary>
    public Gradient returnTrailGradient(Color target)
    {
        Gradient retVal = new Gradient();

        //destColors
        GradientColorKey[] colorKey = new GradientColorKey[2];
        colorKey[0].color = target;
        colorKey[0].time = 0.0f;
        colorKey[1].color = target;
        colorKey[1].time = 1.0f;

        //destAlpha
        GradientAlphaKey[] alphaKey = new GradientAlphaKey[2];
        alphaKey[0].alpha = 1f;
        alphaKey[0].time = 0.0f;
        alphaKey[1].alpha = 1f;
        alphaKey[1].time = 1.0f;

        retVal.SetKeys(colorKey, alphaKey);

        return retVal;
    }
}
