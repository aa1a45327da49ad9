/*
 * Runs the theme picker: it shows each theme button as locked or unlocked from progress counters
 * in PlayerPrefs, and it lets the player pick only unlocked themes. Picking a theme copies its
 * entry from themes into currentThemeData, saves its name and repaints the player through
 * PaintTheme. If the theme is locked, it writes the requirement into msg and slides mboard into
 * view instead. The threshold in each set method matches the one updateThemeButtons uses for that
 * button. expand and Collapse switch between the main menu HUD and the themes HUD, keeping
 * BackBinder's state and the tutorial animator in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class theme_manager : MonoBehaviour {

  public GameObject multera, mboard, menuHUD, themesHUD, tapButton;
  public GameObject[] themeButtons;
  public GameObject referalScreen;

  public TextMesh msg;

  public color_manager colmanager;
  /// <summary>
  /// Library searched by copyThemeToCurrent; entries are matched by name, and the first match wins.
  /// </summary>
  public ThemeData[] themes;

  /// <summary>
  /// Holds the active theme, and its contents are overwritten in place on each selection;
  /// init_theme and applyCurrentTheme both paint from it.
  /// </summary>
  public ThemeData currentThemeData;

  public Sprite[] enabledthemes;
  public Sprite[] disabledthemes;

   /// <summary>
   /// Static handle assigned in Awake so other scripts can reach this component without a
   /// reference; if more than one instance exists, the last one to wake is kept.
   /// </summary>
   public static theme_manager ThemeManager;

   void Awake()
  {
      ThemeManager = GetComponent<theme_manager>();
  }

  // Use this for initialization
    IEnumerator Start () {
        // Starts the multera overlay fully opaque so that the "fade out" clip always begins from a
        // visible state.
        multera.GetComponent<CanvasGroup>().alpha = 1;
        multera.GetComponent<Animation>().Play("fade out");
        colmanager.setcolor();
        init_theme();
        // Stops every button animation first, so no button idles before its turn in the staggered
        // loop below.
        for(var i= 0; i < themeButtons.Length; ++i)
        {
            themeButtons[i].GetComponent<Animation>().Stop();
        }
        msg.GetComponent<Renderer>().sortingLayerName = "top";
        updateThemeButtons();
        // Waits before each button, so button i starts idling 0.3 × (i + 1) seconds after Start,
        // for example 0.9 s for index 2.
        for(var i= 0; i < themeButtons.Length; ++i)
        {
            
            yield return new WaitForSeconds(0.3f);
            themeButtons[i].GetComponent<Animation>().Play("theme_button_idle");
        }
    }

    /// <summary>
    /// Swaps each button's sprite between enabledthemes and disabledthemes at the same index, which
    /// needs all three arrays to hold at least 9 entries. Indices 1 to 8 are checked and index 0 is
    /// left as it is. unlockLevel counts how many of those eight are unlocked.
    /// </summary>
    public void updateThemeButtons()
    {
        var unlockLevel = 0;
        if(PlayerPrefs.GetInt("highscore") < 300)
        {
            themeButtons[2].GetComponent<Image>().sprite = disabledthemes[2];
        }
        else
        {
            unlockLevel += 1;
            themeButtons[2].GetComponent<Image>().sprite = enabledthemes[2];
        }

        if(PlayerPrefs.GetInt("gamesplayed") < 10)
        {
            themeButtons[1].GetComponent<Image>().sprite = disabledthemes[1];
        }
        else
        {
            unlockLevel += 1;
            themeButtons[1].GetComponent<Image>().sprite = enabledthemes[1];
        }
        if(PlayerPrefs.GetInt("streakcount") < 300)
        {
            themeButtons[3].GetComponent<Image>().sprite = disabledthemes[3];
        }
        else
        {
            unlockLevel += 1;
            themeButtons[3].GetComponent<Image>().sprite = enabledthemes[3];
        }
        if(PlayerPrefs.GetInt("total") < 10000)
        {
            themeButtons[4].GetComponent<Image>().sprite = disabledthemes[4];
        }
        else
        {
            unlockLevel += 1;
            themeButtons[4].GetComponent<Image>().sprite = enabledthemes[4];
        }
        if(PlayerPrefs.GetInt("highscore") < 1000)
        {
            themeButtons[5].GetComponent<Image>().sprite = disabledthemes[5];
        }
        else
        {
            unlockLevel += 1;
            themeButtons[5].GetComponent<Image>().sprite = enabledthemes[5];
        }
        if(PlayerPrefs.GetInt("total") < 25000)
        {
            themeButtons[6].GetComponent<Image>().sprite = disabledthemes[6];
        }
        else
        {
            unlockLevel += 1;
            themeButtons[6].GetComponent<Image>().sprite = enabledthemes[6];
        }
        if(PlayerPrefs.GetInt("total") < 50000)
        {
            themeButtons[7].GetComponent<Image>().sprite = disabledthemes[7];
        }
        else
        {
            unlockLevel += 1;
            themeButtons[7].GetComponent<Image>().sprite = enabledthemes[7];
        }
        if(PlayerPrefs.GetInt("higheststreak") < 50)
        {
            themeButtons[8].GetComponent<Image>().sprite = disabledthemes[8];
        }
        else
        {
            unlockLevel += 1;
            themeButtons[8].GetComponent<Image>().sprite = enabledthemes[8];
        }

        // Example: highscore 1000 and gamesplayed 12 unlock indices 1, 2 and 5 for a count of 3,
        // so no achievement. Adding total 10000 unlocks index 4, the count reaches 4, and
        // AC_UNLOCKER is reported with 100.
        if(unlockLevel >= 4)
        {
            GameServicesManager._instance.unlockAchievement(GSC.AC_UNLOCKER,100);
        }
    }

    void init_theme()
    {
        PaintTheme(
            currentThemeData.name,
            currentThemeData.playerSprite,
            currentThemeData.wallColor,
            currentThemeData.trailColor);
    }

    /// <summary>
    /// Copies the sprite, colours and name of the first theme with a matching name into currentThemeData
    /// and saves the name. An unknown name changes nothing and
    /// saves nothing.
    /// </summary>
    public void copyThemeToCurrent(string currentThemeName)
    {
        // Breaks on the first match, so at most one theme is copied and the name is saved once.
        foreach(var t in themes)
        {
            if(t.name == currentThemeName)
            {
                currentThemeData.playerSprite = t.playerSprite;
                currentThemeData.wallColor = t.wallColor;
                currentThemeData.trailColor = t.trailColor;
                currentThemeData.camboxColor = t.camboxColor;
                currentThemeData.themeName = t.name;
                PlayerPrefs.SetString("current_theme", currentThemeName);
                break;
            }
        }
    }

   public void move_board()
    {
        mboard.GetComponent<Animator>().SetTrigger("MOVEBOARD");
    }

    /// <summary>
    /// Each gated setter follows the same pattern: apply the theme if the PlayerPrefs counter meets
    /// the threshold, otherwise write the shortfall to msg and show the board.
    /// </summary>
    public void setPopoye()
    {
      if(PlayerPrefs.GetInt("highscore") >= 300)
      {
        copyThemeToCurrent("popoye");
        applyCurrentTheme();
      }
      else
      {
        msg.text = "SCORE 300 IN A GAME";
        move_board();
      }
    }

    /// <summary>
    /// Applied with no check, matching updateThemeButtons, which never disables index 0.
    /// </summary>
    public void setTheBlues()
    {
        copyThemeToCurrent("theblues");
        applyCurrentTheme();
    }

    public void setHoneyComb()
    {
      if(PlayerPrefs.GetInt("gamesplayed") >= 10)
      {
        copyThemeToCurrent("honeycomb");
        applyCurrentTheme();
      }
      else
      {
        // Example: with gamesplayed at 7 this reads "PLAY 3 MORE GAMES".
        msg.text = "PLAY " + (10 - PlayerPrefs.GetInt("gamesplayed")) + " MORE GAMES";
        move_board();
      }
    }

    public void setDaisy()
    {
      if(PlayerPrefs.GetInt("streakcount") >= 300)
      {
        copyThemeToCurrent("daisy");
        applyCurrentTheme();
      }
      else
      {
        msg.text = "DO " + (300 - PlayerPrefs.GetInt("streakcount")) + " MORE STREAKS";
        move_board();
      }
    }

    public void setSpace()
    {
      if(PlayerPrefs.GetInt("total") >= 10000)
      {
        copyThemeToCurrent("space");
        applyCurrentTheme();
      }
      else
      {
        // Example: with total at 6500 this reads "SCORE  3500  MORE IN TOTAL".
        msg.text = "SCORE  " + (10000 - PlayerPrefs.GetInt("total")) + "  MORE IN TOTAL";
        move_board();
      }
    }

    public void setRed()
    {
      if(PlayerPrefs.GetInt("highscore") >= 1000)
      {
        copyThemeToCurrent("red");
        applyCurrentTheme();
      }
      else
      {
        msg.text = string.Format("SCORE 1000 IN A GAME");
        move_board();
      }
    }

     public void setChuck()
    {
      if(PlayerPrefs.GetInt("total") >= 25000)
      {
          copyThemeToCurrent("chuck");
          applyCurrentTheme();
      }
      else
      {
        msg.text = "SCORE  " + (25000 - PlayerPrefs.GetInt("total")) + "  MORE IN TOTAL";
        move_board();
      }
    }

      public void setDeep()
    {
      if(PlayerPrefs.GetInt("total") >= 50000)
      {
        copyThemeToCurrent("deep");
        applyCurrentTheme();
      }
      else
      {
        msg.text = "SCORE  " + (50000 - PlayerPrefs.GetInt("total")) + "  MORE IN TOTAL";
        move_board();
      }
    }

          public void setMordor()
    {
      if(PlayerPrefs.GetInt("higheststreak") >= 50)
      {
        copyThemeToCurrent("mordor");
        applyCurrentTheme();
      }
      else
      {
        msg.text = string.Format("MAKE 50 STREAKS IN A GAME");
        move_board();
      }
    }

    public void applyCurrentTheme()
    {
        PaintTheme(currentThemeData.name,
                   currentThemeData.playerSprite,
                   currentThemeData.wallColor,
                   currentThemeData.trailColor
        );
    }

    /// <summary>
    /// Sets player_mover's sprite and gives its trail the same colour at both ends, then has
    /// colmanager recompute the colours. It relies on player_mover.PlayerMover already being
    /// assigned.
    /// </summary>
    public void PaintTheme(string themeName,Sprite playerSprite, Color wallColor, Color trailColor)
    {
        player_mover.PlayerMover.selfSprite.GetComponent<SpriteRenderer>().sprite = playerSprite;

        player_mover.PlayerMover.selfTrail.GetComponent<TrailRenderer>().startColor = trailColor;

        player_mover.PlayerMover.selfTrail.GetComponent<TrailRenderer>().endColor= trailColor;

        colmanager.setcolor();

    }

    /// <summary>
    /// Opens the refer-a-friend screen, where a player with no rewards can earn one.
    /// </summary>
    public void showReferalScreen()
    {
      referalScreen.SetActive(true);
    }

    public void Collapse()
    {
      BackBinder._instance.setState(BackBinder.UIState.MAIN);
      menuHUD.GetComponent<Animation>().Play("menu hud fade in");
      themesHUD.GetComponent<Animation>().Play("theme icons down");
      tapButton.SetActive(true);
      // Restarts the tutorial animation that expand paused, using the same total < 3000 condition
      // so the two calls stay paired.
      if(PlayerPrefs.GetInt("total") < 3000)start_game._instance.newTutorial.GetComponent<Animator>().enabled = true;
    }

    public void expand()
    {
      BackBinder._instance.setState(BackBinder.UIState.THEMES);
      // Clears the pending theme-unlock flag when the picker opens, together with both
      // notification badges.
      PlayerPrefs.SetInt("theme unlock",0);
      GameModeManager._instance.modeUnlockNotify.SetActive(false);
      GameModeManager._instance.themeUnlockNotify.SetActive(false);
      PlayerPrefs.SetInt("theme unlock",0);
      themesHUD.SetActive(true);
      // The HUD swap only runs when tapButton is still showing, so a second expand while the
      // picker is open does not replay the "up" and "fade out" clips.
      if(tapButton.activeInHierarchy)
      {
        tapButton.SetActive(false);
        if(PlayerPrefs.GetInt("total") < 3000)
        {
            // Pauses the tutorial animation while the picker covers it; Collapse turns it back on.
            start_game._instance.newTutorial.GetComponent<Animator>().enabled = false;
            TutorialEvents._instance.enableMove();
        }
        menuHUD.GetComponent<Animation>().Play("menu hud fade out");
        themesHUD.GetComponent<Animation>().Play("theme icons up");
      }
    }
}
