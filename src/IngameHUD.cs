/*
 * Drives the in-game HUD: every frame Update writes the time left rounded up to whole seconds (2.1
 * shows 3); Show activates the HUD, shows only score texts whose index is an active player, and
 * shows the time text only in TimeAttack mode.
 */
using UnityEngine;
using System.Linq;

public class IngameHUD : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The score texts of the players in the proper order.")]
    ParameterizedText[] scoreTexts;

    [SerializeField]
    [Tooltip("The text showing the time left in the TimeAttack mode.")]
    ParameterizedText timeText;

    void Update()
    {
        timeText.SetParameter("time", Mathf.CeilToInt(GameInfo.timeLeft).ToString());
    }

    public void Show(int[] activePlayerIndices)
    {
        gameObject.SetActive(true);

        for (int i = 0; i < scoreTexts.Length; ++i)
        {
            scoreTexts[i].gameObject.SetActive(activePlayerIndices.Contains(i));
        }

        timeText.gameObject.SetActive(GameInfo.gameMode == GameInfo.GameMode.TimeAttack);
    }

    public ParameterizedText GetScoreText(int playerIndex)
    {
        return scoreTexts[playerIndex];
    }
}
