/*
 * Shows one tip per scene start, cycling through the tips array across sessions with a counter
 * kept in PlayerPrefs. It can also replace the text with a message and play the "caution"
 * animation.
 */
using UnityEngine;
using TMPro;

public class MultiplayerTipManager : MonoBehaviour {

    public static MultiplayerTipManager _instance;
    [Multiline]
    public string[] tips;
    public Animation anim;

    private void Awake()
    {
        _instance = GetComponent<MultiplayerTipManager>();
    }

    // Use this for initialization
    void Start () {
        anim = GetComponent<Animation>();
        // The stored counter, 0 on first run, is taken modulo tips.Length, so with 4 tips a
        // counter of 6 shows tips[2]; the counter is then advanced for next time.
        GetComponent<TextMeshProUGUI>().text = tips[PlayerPrefs.GetInt("mul tip index") % tips.Length];
        PlayerPrefs.SetInt("mul tip index", PlayerPrefs.GetInt("mul tip index") + 1);
    }

    public void setTextAndAnimate(string msg)
    {
        GetComponent<TextMeshProUGUI>().text = msg;
        anim.Play("caution");
    }
}
