/*
 * Shows or hides the pause screen by activating or deactivating its object.
 */
using UnityEngine;

public class PauseScreen : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
