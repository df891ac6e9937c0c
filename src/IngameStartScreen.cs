/*
 * Shows the start screen with the points needed to win; a coroutine on this object then waits
 * displayTime seconds, hides the screen and only then calls onFinished, which must not be null.
 */
using UnityEngine;
using System.Collections;

public class IngameStartScreen : MonoBehaviour
{
    [SerializeField]
    [Tooltip("The text showing how many points win the game.")]
    ParameterizedText pointsText;

    [SerializeField]
    [Tooltip("The time in seconds the start screen is displayed.")]
    float displayTime = 3f;

    public void Show(int collectiblesToWin, System.Action onFinished)
    {
        gameObject.SetActive(true);
        pointsText.SetParameter("points", collectiblesToWin.ToString());

        StartCoroutine(HideAfterDisplayTime(onFinished));
    }

    private IEnumerator HideAfterDisplayTime(System.Action onFinished)
    {
        yield return new WaitForSeconds(displayTime);

        gameObject.SetActive(false);
        onFinished();
    }
}
