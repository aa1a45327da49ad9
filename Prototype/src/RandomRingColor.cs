/*
 * Colours seven settings rings with theme trail colours each time the object is enabled. The ring
 * order is shuffled first, and the colours are taken from consecutive themes, starting with the
 * one after the current theme and wrapping around the theme list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static theme_manager;

public partial class RandomRingColor : MonoBehaviour
{
    public GameObject[] SettingsRings;
    /// <summary>
    /// Ring indices that are permuted in place. The shuffles build on each other across enables,
    /// and SettingsRings needs at least seven entries.
    /// </summary>
    int[] deck = { 0,1,2,3,4,5,6 };

    void OnEnable()
    {
        Shuffle();
        int count = ThemeManager.themes.Length;
        ThemeData currentTheme = ThemeManager.currentThemeData;
        // After the loop, i is one past the matching theme's index. If no theme matches, i equals
        // count and wraps to theme 0. For example, with 5 themes and a match at index 1, the rings
        // get themes 2, 3, 4, 0, 1, 2 and 3.
        int i = 0;
        foreach (ThemeData theme in ThemeManager.themes)
        {
            i++;
            if (currentTheme.themeName == theme.name)
                break;
        }
        
        SettingsRings[deck[0]].GetComponent<Image>().color = ThemeManager.themes[i % count].trailColor;
        i++;
        SettingsRings[deck[1]].GetComponent<Image>().color = ThemeManager.themes[i % count].trailColor;
        i++;
        SettingsRings[deck[2]].GetComponent<Image>().color = ThemeManager.themes[i % count].trailColor;
        i++;
        SettingsRings[deck[3]].GetComponent<Image>().color = ThemeManager.themes[i % count].trailColor;
        i++;
        SettingsRings[deck[4]].GetComponent<Image>().color = ThemeManager.themes[i % count].trailColor;
        i++;
        SettingsRings[deck[5]].GetComponent<Image>().color = ThemeManager.themes[i % count].trailColor;
        i++;
        SettingsRings[deck[6]].GetComponent<Image>().color = ThemeManager.themes[i % count].trailColor;
    }

    void Shuffle()
    {
        // Swaps each slot with a random earlier-or-same slot, so deck always remains a permutation
        // of 0 to 6.
        for (int i = 0; i < deck.Length; i++)
        {
            int swapIndex = UnityEngine.Random.Range(0, i + 1);
            int temp = deck[swapIndex];
            deck[swapIndex] = deck[i];
            deck[i] = temp;
        }
    }
}
