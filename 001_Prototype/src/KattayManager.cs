using UnityEngine;

/// <summary>
/// An obstacle's kattay: the line across the track whose crossing recycles the obstacle. Taking
/// the obstacle from the pool brings its line back.
/// </summary>
public class KattayManager : MonoBehaviour
{
    public GameObject kattay;

    public void ActivateKattay()
    {
        kattay.SetActive(true);
    }
}
