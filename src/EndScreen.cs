/*
 * Shows the end of a game: Show activates the screen, writes winnerIndex plus one as the winner
 * (index 0 shows 1), fills the ranking images with the sprites in order up to the shorter array,
 * and plays the win sound; Hide deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndScreen : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The text showing the winner.")]
    ParameterizedText winnerText;

    [SerializeField]
    [Tooltip("The images of the ranking, from the first place to the last.")]
    Image[] rankingImages;

    [SerializeField]
    [Tooltip("The AudioSource to play the win sound on.")]
    AudioSource audioSource;

    public void Show(int winnerIndex, Sprite[] sprites, AudioClip winSound)
    {
        gameObject.SetActive(true);
        winnerText.SetParameter("winner", (winnerIndex + 1).ToString());

        for (int i = 0; i < rankingImages.Length && i < sprites.Length; ++i)
        {
            rankingImages[i].sprite = sprites[i];
        }

        audioSource.PlayOneShot(winSound);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
