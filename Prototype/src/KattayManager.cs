using UnityEngine;

/// <summary>
/// An obstacle's kattay: the object tagged kattay, which the player's kattay collider turns off
/// when it crosses it. Taking the obstacle from the pool turns it back on.
/// </summary>
public class KattayManager : MonoBehaviour
{
    public GameObject kattay;

    public void ActivateKattay()
    {
        kattay.SetActive(true);
    }
}
