/*
 * Moves the game from the title menu into play. Start plays the title sine animation and uses the
 * stored "total" value to show either the tutorial or the tap-to-play text. Imitate acts on the
 * first tap while the menu HUD is interactable: it starts the player and music, plays the HUD and
 * sine animations, shows a mode's instruction card once, and sets the game mode. A coroutine then
 * hides the menu objects one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UIExtensions;
using EasyMobile;

public partial class start_game : MonoBehaviour {

    public GameObject newTutorial, tapToPlayText, timeModePauseText, movingSine;
    public GameObject tapButton, inGameHUD, menuHUD, themesHUD;


    public player_mover pm;
    public static start_game _instance;
    public AudioClip gamemusic;
    public AudioSource mainAudioSource;
    public bool primetap;
    private int tapCount;
    private string tomode;
    public bool moveInMenuScene;

    void Awake()
    {
        // Keeps a static handle to this component; if another instance runs Awake later, it
        // overwrites this one.
        _instance = GetComponent<start_game>();
    }

    void Start()
    {
        primetap = false;
        movingSine.GetComponent<Animation>().Play("title sine");
        
        decideNewTutorial();
    }

    public void decideNewTutorial()
    {
        // A missing key reads as 0, so new players see the tutorial. A total of 3001 shows
        // tap-to-play and sets moveInMenuScene; a total of exactly 3000 still shows the tutorial.
        if (PlayerPrefs.GetInt("total") > 3000)
        {
            newTutorial.SetActive(false);
            tapToPlayText.SetActive(true);
            moveInMenuScene = true;
        }
        else
        {
            newTutorial.SetActive(true);
            tapToPlayText.SetActive(false);
            moveInMenuScene = false;
        }
    }

   
    public void Imitate()
    {
        // Both primetap and tapCount block a second tap. A tap also does nothing while the menu HUD is
        // not interactable.
        if (!primetap && tapCount == 0 && theme_manager.ThemeManager.menuHUD.GetComponent<CanvasGroup>().interactable)
        {
            if (tapCount == 0)
            {
                BackBinder._instance.setState(BackBinder.UIState.UNPAUSE);
                tapButton.SetActive(false);
                pm.playa();
                AudioManager._instance.playGameMusic();

                inGameHUD.SetActive(true);
                pm.pause_btn.SetActive(true);
                // In time attack and dash500, the fade-in needs that mode's first-time flag, which
                // showInstructions sets only later in this call. So the first tap in those modes
                // plays no fade-in.
                if (PlayerPrefs.GetString("current mode") == "time attack")
                {
                    if (PlayerPrefs.GetInt("time mode first time") >= 1)
                    {
                        inGameHUD.GetComponent<Animation>().Play("in game hud fade in");
                    }
                }
                else if (PlayerPrefs.GetString("current mode") == "dash500")
                {
                    if (PlayerPrefs.GetInt("dash500 mode first time") == 1)
                    {
                        inGameHUD.GetComponent<Animation>().Play("in game hud fade in");
                    }
                }
                else
                {
                    inGameHUD.GetComponent<Animation>().Play("in game hud fade in");
                }
                menuHUD.GetComponent<Animation>().Play("menu hud fade out");
                movingSine.GetComponent<Animation>().Play("menu sine fade");

                // The menu objects stay active while their fade animations play and are switched
                // off a second later.
                StartCoroutine(disablemenuHUD());
                showInstructions();
                GameModeManager._instance.setGameMode();
            }
            // Nothing in this method resets these, so only the first accepted tap takes effect.
            tapCount++;
            primetap = true;
        }

    }

    private void showInstructions()
    {
        // Each check sets its mode's flag to 1 right after loading the card, so each mode's card
        // shows once across sessions.
        if (PlayerPrefs.GetInt("time mode first time") == 0 && PlayerPrefs.GetString("current mode") == "time attack")
        {
            InstructionCardManager._instance.loadInstructionsScreen();
            PlayerPrefs.SetInt("time mode first time", 1);
        }
        if (PlayerPrefs.GetInt("dash500 mode first time") == 0 && PlayerPrefs.GetString("current mode") == "dash500")
        {
            InstructionCardManager._instance.loadInstructionsScreen();
            PlayerPrefs.SetInt("dash500 mode first time", 1);
        }
        if (PlayerPrefs.GetInt("streak mode first time") == 0 && PlayerPrefs.GetString("current mode") == "streak")
        {
            InstructionCardManager._instance.loadInstructionsScreen();
            PlayerPrefs.SetInt("streak mode first time", 1);
        }
    }

    IEnumerator disablemenuHUD()
    {
        // WaitForSeconds uses scaled time, so the hide waits for as long as the time scale is
        // zero.
        yield return new WaitForSeconds(1f);
        themesHUD.SetActive(false);
        menuHUD.SetActive(false);
        movingSine.SetActive(false);
    }


}
