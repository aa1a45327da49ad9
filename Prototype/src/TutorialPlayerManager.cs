using UnityEngine;

/// <summary>
/// The tutorial player's hold-to-move: while the finger is down and Controls is on, speed rises by
/// Acceleration up to MaxSpeed, otherwise it falls by Deceleration to 0; the player moves up by it.
/// </summary>
public class TutorialPlayerManager : MonoBehaviour
{
    public static TutorialPlayerManager TutPlayerManager;
    public static bool Controls;
    public static bool IsHolding;

    public float speed;
    public float MaxSpeed;
    public float Acceleration;
    public float Deceleration;

    void Awake()
    {
        TutPlayerManager = GetComponent<TutorialPlayerManager>();
        Controls = true;
        IsHolding = false;
    }

    void Update()
    {
        IsHolding = Input.touchCount > 0 && Input.GetTouch(0).phase != TouchPhase.Ended;
        if (IsHolding && Controls)
        {
            speed += Acceleration * Time.deltaTime;
        }
        else
        {
            speed -= Deceleration * Time.deltaTime;
        }

        if (speed >= MaxSpeed)
        {
            speed = MaxSpeed;
        }
        if (speed <= 0)
        {
            speed = 0;
        }
        transform.position = new Vector3(transform.position.x, transform.position.y + (speed * Time.deltaTime), 0);
    }
}
