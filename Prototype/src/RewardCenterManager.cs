/*
 * Drives the referral reward panel: it asks the server how many rewards the player has, shows the
 * alert badge and the panel from that count, and lets the player spend a reward on a theme or on
 * tickets. Every request posts the player id and a pass as a form; a count comes back as a bare
 * integer, a claim as SUCCESS or FAIL. After each fetch or claim, prepareRewardCenter picks the
 * theme to offer and stores its key, which claimTheme later saves to PlayerPrefs. Delayed steps
 * run through Invoke by method name, so renaming those methods breaks them without a compile
 * error.
 */
using UnityEngine;
using CI.HttpClient;
using System;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;

using static theme_manager;
using TMPro;
using UnityEngine.UI;

public partial class RewardCenterManager : MonoBehaviour
{
    public GameObject rewardCenterHUD, rewardAlertExclaimation, getThemeButton;
    public GameObject godsMessageParent, unlockedThemeImage, ticketsWinKatta;

    /// <summary>
    /// Static handle set in Awake; if several managers exist, the last one to wake is the one kept.
    /// </summary>
    public static RewardCenterManager _instance;
    public TextMeshProUGUI RewardCenterHeading,godsMainMessage,orText,choiceText;

    public Image newthemeRewardTailImage,newThemeBox;
    public ThemeData
        paddlePopTheme, tronTheme, falconTheme;
    public Sprite paddlePopUnlockSprite, tronUnlockSprite, falconUnlockSprite;
    ThemeData themeDataToUnlock;
    /// <summary>
    /// Key of the theme the panel currently offers, set only by prepareRewardCenter; claimTheme
    /// uses it as the PlayerPrefs key it sets to 1, and getUnlockedThemeSprite uses it to pick an
    /// image.
    /// </summary>
    public string currentThemekeyToUnlock = string.Empty;
    public GameData currentGameData;
    /// <summary>
    /// Last reward count parsed from the server; a failed parse leaves the previous value in place.
    /// </summary>
    public int currentRewards;
    /// <summary>
    /// True while toggleRewardCenter(true) waits for its reply; showDelayedLoadingScreen reads it
    /// to decide whether the loading screen is still needed.
    /// </summary>
    bool isFetchingRewardsInformation;

    void Awake() {
        _instance = GetComponent<RewardCenterManager>();
    }

    // Use this for initialization
    void Start()
    {

        // Runs in Start, so currentGameData must already hold a current player, since its pid is
        // read for the request.
        setExclamation();    
    }
    public void sendInvite() {

    }

    /// <summary>
    /// Fetches the reward count and shows the alert badge only when it is above zero; a FAIL reply,
    /// an unparsable body or a connection error just logs and leaves the badge as it was.
    /// </summary>
    public void setExclamation() {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("PLAYER_ID", currentGameData.currentPlayer.pid);
        postData.Add("PASS", "REFERRAL_PASS_PLACEHOLDER");
        FormUrlEncodedContent formData = new FormUrlEncodedContent(postData);
        var httpClient = new HttpClient();
        httpClient.Post(new Uri(ServerURLS.GET_REFERS_URL), formData, r =>
        {
            if (r.IsSuccessStatusCode)
            {
                if (r.Data.Trim() == "FAIL")
                {
                    Debug.Log("failed to referral record" + "1" + "---");
                }
                else
                {
                    int numberOfRewards = 0;
                    // A body such as "3" turns the badge on, while "0" turns it off.
                    bool success = int.TryParse(r.Data, out numberOfRewards);
                    if (success)
                    {
                        rewardAlertExclaimation.SetActive(numberOfRewards > 0);
                    }
                    else
                    {
                        Debug.Log("Some wierd error in type casting rewards number ");
                    }
                }
            }
            else
            {
                Debug.Log("Connection error in recording referral");
            }
        });
    }

    public void disableGodsMessage() {
        godsMessageParent.SetActive(false);
    }
    /// <summary>
    /// Maps the offered theme key to its unlock sprite; an empty or unknown key falls back to the
    /// paddlepop sprite.
    /// </summary>
    public Sprite getUnlockedThemeSprite() {
        if (currentThemekeyToUnlock == "paddlepop")
            return paddlePopUnlockSprite;
        if (currentThemekeyToUnlock == "tron")
            return tronUnlockSprite;
        if (currentThemekeyToUnlock == "falcon")
            return falconUnlockSprite;
        return paddlePopUnlockSprite;
    }
    /// <summary>
    /// Spends one reward on the offered theme. On SUCCESS it marks the theme as unlocked in
    /// PlayerPrefs, shows the message panel with the theme image, hides it after 4 seconds and
    /// refreshes the count after 2; any other reply shows an alert.
    /// </summary>
    public void claimTheme() {
        
        Debug.Log("CLAIMING CURRENT THEME " + currentThemekeyToUnlock);
        LoadingScreen._instance.showLoadingScreenWithMessage("Claiming theme");
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("PLAYER_ID", currentGameData.currentPlayer.pid);
        postData.Add("CLAIM_TYPE", "THEME");
        postData.Add("PASS", "REFERRAL_PASS_PLACEHOLDER");
        FormUrlEncodedContent formData = new FormUrlEncodedContent(postData);
        var httpClient = new HttpClient();
        httpClient.Post(new Uri(ServerURLS.CLAIM_REFERRAL_URL), formData, r =>
        {
            LoadingScreen._instance.disableUI();
            if (r.IsSuccessStatusCode)
            {
                if (r.Data.Trim() == "FAIL")
                {
                    LoadingScreen._instance.disableUI();
                    NPBinding.UI.ShowAlertDialogWithSingleButton("Info", "Claiming theme failed", "OK", h => { });
                    Debug.Log("failed to referral record" + "2" + "---");
                }
                else if (r.Data.Trim() == "SUCCESS")
                {
                    // Uses the key chosen by the last prepareRewardCenter; the sprite lookup below
                    // reads the same key, so both refer to the theme that was on offer.
                    PlayerPrefs.SetInt(currentThemekeyToUnlock, 1);
                    
                    unlockedThemeImage.GetComponent<Image>().sprite = getUnlockedThemeSprite();

                    godsMainMessage.text = "You unlocked a new theme";
                    godsMessageParent.SetActive(true);

                    unlockedThemeImage.SetActive(true);
                    ticketsWinKatta.SetActive(false);
                    Invoke("disableGodsMessage", 4.0f);
                    Invoke("updateRewards", 2.0f);
                    
                }
                else
                {
                    LoadingScreen._instance.disableUI();
                    NPBinding.UI.ShowAlertDialogWithSingleButton("Info", "Claiming theme failed", "OK", h => { });
                    Debug.Log("Some wierd error in claiming reward");
                }
            }
            else
            {
                Debug.Log("Connection error in recording referral");
            }
            // Runs whatever the reply, so theme buttons and the panel are refreshed even after a
            // failure; the rebuild waits 2 seconds, the same delay as updateRewards, whose
            // callback also calls prepareRewardCenter.
            ThemeManager.updateThemeButtons();
            Invoke("prepareRewardCenter", 2.0f);
        });
    }

    /// <summary>
    /// Spends one reward on tickets; on SUCCESS it refreshes the count right away and shows the
    /// ticket image instead of the theme image for 4 seconds.
    /// </summary>
    public void claimTickets()
    {
        
        Debug.Log("CLAIMING CURRENT THEME " + currentThemekeyToUnlock);
        LoadingScreen._instance.showLoadingScreenWithMessage("Claiming theme");
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("PLAYER_ID", currentGameData.currentPlayer.pid);
        postData.Add("CLAIM_TYPE", "TICKET");
        postData.Add("PASS", "REFERRAL_PASS_PLACEHOLDER");
        FormUrlEncodedContent formData = new FormUrlEncodedContent(postData);
        var httpClient = new HttpClient();
        httpClient.Post(new Uri(ServerURLS.CLAIM_REFERRAL_URL), formData, r =>
        {
            LoadingScreen._instance.disableUI();
            if (r.IsSuccessStatusCode)
            {
                if (r.Data.Trim() == "FAIL")
                {
                    LoadingScreen._instance.disableUI();
                    NPBinding.UI.ShowAlertDialogWithSingleButton("Info", "Claiming theme failed", "OK", h => { });
                    Debug.Log("failed to referral record" + "3" + "---");
                }
                else if (r.Data.Trim() == "SUCCESS")
                {
                    updateRewards();
                    godsMainMessage.text = "You earned 10 tickets";
                    unlockedThemeImage.SetActive(false);

                    ticketsWinKatta.SetActive(true);

                    godsMessageParent.SetActive(true);
                    Invoke("disableGodsMessage", 4.0f);
                }
                else
                {
                    LoadingScreen._instance.disableUI();
                    NPBinding.UI.ShowAlertDialogWithSingleButton("Info", "Claiming theme failed", "OK", h => { });
                    Debug.Log("Some wierd error in claiming reward");
                }
            }
            else
            {
                Debug.Log("Connection error in recording referral");
            }

            // Rebuilds the offer at once on every outcome; when updateRewards was started above,
            // its reply rebuilds it again.
            prepareRewardCenter();
        });
    }

    /// <summary>
    /// Refetches the reward count, updating the badge, currentRewards and the heading; a count of
    /// zero or less also closes the panel through toggleRewardCenter(false).
    /// </summary>
    public void updateRewards() {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("PLAYER_ID", currentGameData.currentPlayer.pid);
        postData.Add("PASS", "REFERRAL_PASS_PLACEHOLDER");
        FormUrlEncodedContent formData = new FormUrlEncodedContent(postData);
        var httpClient = new HttpClient();
        httpClient.Post(new Uri(ServerURLS.GET_REFERS_URL), formData, r =>
        {
            if (r.IsSuccessStatusCode)
            {
                Debug.Log(r.Data);
                if (r.Data.Trim() == "FAIL")
                {
                    Debug.Log("failed to referral record" + "4" + "--");
                }
                else
                {
                    int numberOfRewards = 0;
                    bool success = int.TryParse(r.Data, out numberOfRewards);
                    if (success)
                    {
                        rewardAlertExclaimation.SetActive(numberOfRewards > 0);
                        currentRewards = numberOfRewards;
                        if (currentRewards <= 0)
                        {
                            toggleRewardCenter(false);
                        }
                        // For a count of 2 this reads "YAY! You've got 2 REWARDS"; it is set even
                        // when the panel is closing.
                        RewardCenterHeading.text = string.Format("YAY! You've got {0} REWARDS", currentRewards);
                    }
                    else
                    {
                        Debug.Log("Some wierd error in type casting rewards number ");
                    }
                }
            }
            else
            {
                Debug.Log("Connection error in recording referral");
            }
            // Runs on every outcome, including FAIL and connection errors.
            prepareRewardCenter();
        });
    }
    /// <summary>
    /// Chooses the theme to offer by checking the flags in a fixed order, paddlepop, then tron,
    /// then falcon, and tints the trail image and box with that theme's trail colour. When no flag
    /// is set, it hides the theme button and changes the texts to offer only tickets;
    /// currentThemekeyToUnlock then keeps its previous value.
    /// </summary>
    public void prepareRewardCenter() {
        if (currentGameData.isPaddlePopUnlocked)
        {
            newthemeRewardTailImage.color = paddlePopTheme.trailColor;
            currentThemekeyToUnlock = "paddlepop";
            newThemeBox.color = paddlePopTheme.trailColor;
        } else
            if (currentGameData.isTronUnlocked)
        {
            newthemeRewardTailImage.color = tronTheme.trailColor;
            currentThemekeyToUnlock = "tron";
            newThemeBox.color = tronTheme.trailColor;
        } else
            if (currentGameData.isFalconUnlocked)
        {
            newthemeRewardTailImage.color = falconTheme.trailColor;
            currentThemekeyToUnlock = "falcon";
            newThemeBox.color = falconTheme.trailColor;
        }else
        {
            getThemeButton.SetActive(false);
            orText.text = "More themes coming soon.";
            choiceText.text = "Here are your 10 tickets.";
        }
    }
    /// <summary>
    /// Called 0.2 seconds after a fetch starts; if the reply has already cleared the flag, nothing
    /// is shown, so fast replies never flash the loading screen.
    /// </summary>
    public void showDelayedLoadingScreen()
    {
        if(isFetchingRewardsInformation)
            LoadingScreen._instance.showLoadingScreenWithMessage("Fetching Referral Data");
    }

    /// <summary>
    /// With true, fetches the count and then opens either the panel with its intro animation or,
    /// when there are no rewards, the referral screen; with false, it hides the loading screen and
    /// plays the outro animation.
    /// </summary>
    public void toggleRewardCenter(bool val) {
        // Cleared first so that, when closing, a delayed loading screen still pending from an
        // earlier open finds the flag false and shows nothing.
        isFetchingRewardsInformation = false;
        if (val)
        {
            isFetchingRewardsInformation = true;
            Invoke("showDelayedLoadingScreen", 0.2f);
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("PLAYER_ID", currentGameData.currentPlayer.pid);
            postData.Add("PASS", "REFERRAL_PASS_PLACEHOLDER");
            FormUrlEncodedContent formData = new FormUrlEncodedContent(postData);
            var httpClient = new HttpClient();
            httpClient.Post(new Uri(ServerURLS.GET_REFERS_URL), formData, r =>
            {
                // Hides the loading screen whether or not the delayed call has shown it yet.
                LoadingScreen._instance.disableUI();
                if (r.IsSuccessStatusCode)
                {
                    if (r.Data.Trim() == "FAIL")
                    {
                        Debug.Log("failed to referral record" + "5" + "--");
                        isFetchingRewardsInformation = false;
                    }
                    else
                    {

                        int numberOfRewards = 0;
                        bool success = int.TryParse(r.Data, out numberOfRewards);
                        if (success)
                        {
                            currentRewards = numberOfRewards;
                            RewardCenterHeading.text = string.Format("YAY! You've got {0} REWARDS", currentRewards);
                        }
                        else
                        {
                            Debug.Log("Some wierd error in type casting rewards number ");
                        }

                        // If parsing failed, currentRewards still holds its old value and this
                        // choice is made from it.
                        if (currentRewards <= 0) // NO REWARDS, STRAIGHT TO REFRER
                            ThemeManager.showReferalScreen();
                        else
                        {
                            rewardCenterHUD.SetActive(true);
                            rewardCenterHUD.GetComponent<Animation>().Play("circle-intro");
                            
                        }
                        isFetchingRewardsInformation = false;
                    }
                }
                else
                {
                    Debug.Log("Connection error in recording referral");
                    isFetchingRewardsInformation = false;
                }
                // Rebuilds the offer on every outcome, failures included.
                prepareRewardCenter();
            });
            



        }
        else
        {
            LoadingScreen._instance.disableUI();
            rewardCenterHUD.GetComponent<Animation>().Play("circle-outro");
        }
    }

}
