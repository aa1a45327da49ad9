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

    void Start()
    {
        checkgameServices();
    }

    public void checkgameServices()
    {
        bool signedIn = NPBinding.GameServices.LocalUser.IsAuthenticated;
        gameServicesStatusText.text = signedIn ? "Signed in as " + NPBinding.GameServices.LocalUser.Name : "Not signed in";
        signInButton.SetActive(!signedIn);
        signOutButton.SetActive(signedIn);
    }
}
