/*
 * Plays a sprout's grow animation once the player comes within 3.5 units below it, then keeps it
 * looping. trigger latches the effect so Update stops checking, and OnDisable clears the latch and
 * shrinks the inner parts to zero scale so a reused object starts fresh.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public partial class TriggerNextSprout : MonoBehaviour
{
    public GameObject Player, innerZeroOne, trailIn;
    public bool trigger;
    private float dist;

    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
    }

    void OnDisable()
    {
        trigger = false;
        innerZeroOne.transform.localScale = new Vector3(0f, 0f, 0f);
        trailIn.transform.localScale = new Vector3(0f, 0f, 0f);
    }

    void Update()
    {
        if (trigger) return;

        dist = gameObject.transform.position.y - Player.transform.position.y;

        // A negative distance, with the player above, also counts.
        if (dist <= 3.5f)
        {
            GetComponent<Animation>().Stop();
            GetComponent<Animation>().PlayQueued("sprout grow");
            GetComponent<Animation>().PlayQueued("sprout loop");
            trigger = true;
            
            try
            {
                GameServicesManager._instance.unlockAchievement(GSC.AC_SEEN_IT_ALL, 100);
            }
            catch (Exception e)
            {
                Debug.Log(e.StackTrace);
            }
        }
    }
}
