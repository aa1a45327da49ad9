using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the camera it sits on for a moment, then puts it back.
/// </summary>
public class camshake : MonoBehaviour
{
    public float duration = 0.25f;
    public float magnitude = 0.1f;

    public void Shake()
    {
        StartCoroutine(DoShake());
    }

    IEnumerator DoShake()
    {
        Vector3 origin = transform.localPosition;
        float elapsed = 0f;
        while (elapsed < duration)
        {
            transform.localPosition = origin + new Vector3(Random.Range(-magnitude, magnitude), Random.Range(-magnitude, magnitude), 0);
            elapsed += Time.unscaledDeltaTime;
            yield return null;
        }
        transform.localPosition = origin;
    }
}
