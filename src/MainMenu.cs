/*
 * Runs the main menu: Awake subscribes each player toggle so any change re-evaluates the play
 * button, then evaluates it once so it starts right; the button is interactable only while
 * GetActiveIndices of the toggles is non-empty, and Play hides the menu and hands those indices to
 * the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    [System.Serializable]
    public class ToggleInformations
    {
        [Tooltip("The toggle that selects the player for the next game.")]
        public Toggle toggle;
    }

    [SerializeField]
    [Tooltip("The game to start.")]
    Game game;

    [SerializeField]
    [Tooltip("The toggles of the players in the proper order.")]
    ToggleInformations[] playerToggles;

    [SerializeField]
    [Tooltip("The button that starts the game.\nIt is only interactable while at least one player is selected.")]
    Button playButton;

    void Awake()
    {
        foreach (var toggleInformations in playerToggles)
        {
            toggleInformations.toggle.onValueChanged.AddListener(delegate { UpdatePlayButton(); });
        }

        UpdatePlayButton();
    }

    private void UpdatePlayButton()
    {
        playButton.interactable = playerToggles.GetActiveIndices().Length > 0;
    }

    public void Play()
    {
        gameObject.SetActive(false);
        game.PlayGame(playerToggles.GetActiveIndices());
    }
}
