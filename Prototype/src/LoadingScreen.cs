using TMPro;
using UnityEngine;

/// <summary>
/// A panel with a message that blocks the screen while the game waits for the server.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    public static LoadingScreen _instance;

    public GameObject loadingPanel;
    public TextMeshProUGUI messageText;

    void Awake()
    {
        _instance = GetComponent<LoadingScreen>();
    }

    public void showLoadingScreenWithMessage(string message)
    {
        loadingPanel.SetActive(true);
        setText(message);
    }

    public void setText(string message)
    {
        messageText.text = message;
    }

    public void disableUI()
    {
        loadingPanel.SetActive(false);
    }
}
