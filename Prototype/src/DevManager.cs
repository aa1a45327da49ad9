using TMPro;
using UnityEngine;
using VoxelBusters.NativePlugins;

/// <summary>
/// The settings screen's game services box: who is signed in, and the sign-in or sign-out button.
/// </summary>
public class DevManager : MonoBehaviour
{
    public static DevManager _instance;

    public TextMeshProUGUI gameServicesStatusText;
    public GameObject signInButton, signOutButton;

    void Awake()
    {
        _instance = GetComponent<DevManager>();
    }

    /// <summary>
    /// A backup found at the first sign-in, before the main menu was up, is offered here.
    /// </summary>
    void Start()
    {
        checkgameServices();
        if (PlayerPrefs.GetInt("askForBackup") == 1)
        {
            PlayerPrefs.SetInt("askForBackup", 0);
            PlayerPrefSaver._instance.initApplyBackup(true);
        }
    }

    public void checkgameServices()
    {
        bool signedIn = NPBinding.GameServices.LocalUser.IsAuthenticated;
        gameServicesStatusText.text = signedIn ? "Signed in as " + NPBinding.GameServices.LocalUser.Name : "Not signed in";
        signInButton.SetActive(!signedIn);
        signOutButton.SetActive(signedIn);
    }
}
