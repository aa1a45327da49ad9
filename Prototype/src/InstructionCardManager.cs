using TMPro;
using UnityEngine;

/// <summary>
/// The rules card of a mode, shown on the mode's first run and on the pause screen.
/// </summary>
public class InstructionCardManager : MonoBehaviour
{
    public static InstructionCardManager _instance;

    [Multiline]
    public string timeAttackRules, DashModeRules, StreakModeRules;

    public GameObject instructionsScreen;
    public TextMeshProUGUI instructionsText;

    void Awake()
    {
        _instance = GetComponent<InstructionCardManager>();
    }

    /// <summary>
    /// Shows the card with the rules of the saved mode.
    /// </summary>
    public void loadInstructionsScreen()
    {
        switch (PlayerPrefs.GetString("current mode"))
        {
            case "time attack":
                instructionsText.text = timeAttackRules;
                break;
            case "dash500":
                instructionsText.text = DashModeRules;
                break;
            case "streak":
                instructionsText.text = StreakModeRules;
                break;
        }
        instructionsScreen.SetActive(true);
    }
}
