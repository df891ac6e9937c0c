/*
 * Shakes the camera's rotation with Perlin noise around the rotation captured at Start, with
 * optional blur strength following the noise. Each call stops any running shake and resets the
 * rotation first, so shakes never stack. Pressing T triggers a shake with unit settings.
 */
using UnityEngine;
using System.Collections;
using UnityStandardAssets.ImageEffects;

public class ShakeController : MonoBehaviour
{
    [SerializeField]
    private float maxBlur;

    [SerializeField]
    private BlurOptimized blur;
    private Vector3 originalRotation;
    private Coroutine shakeRoutine;

    public bool animateBlur;

    void Start()
    {
        originalRotation = transform.eulerAngles;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            shake();
        }
    }

    public void shake()
    {
        shake(1, 1, 1);
    }

    public void shake(float intensity, float speed, float duration)
    {
        shake(Vector2.one * intensity, Vector2.one * speed, duration);
    }

    public void shake(Vector2 intensity, Vector2 speed, float duration)
    {
        if (shakeRoutine != null)
        {
            StopCoroutine(shakeRoutine);
        }
        // The rotation is reset before restarting, so a shake cut short leaves no offset behind.
        transform.eulerAngles = originalRotation;
        shakeRoutine = StartCoroutine(shake_co(intensity, speed, duration));
    }

    private IEnumerator shake_co(Vector2 intensity, Vector2 speed, float duration)
    {
        
        if (blur != null && animateBlur)
        {
            blur.enabled = true;
        }

        // The inputs are scaled here. A unit intensity becomes 5, and since noise minus 0.5 lies
        // roughly in ±0.5, the tilt is about ±2.5 degrees.
        speed *= 15;
        intensity *= 5;

        float time = 0f;

        while (time < duration)
        {
            Vector3 newRotation = originalRotation;

            // The two noise values come from separate axes of the noise field, so pitch and yaw
            // move independently. The vectors' y components drive pitch and their x components
            // drive yaw.
            float perlinX = Mathf.PerlinNoise(time * speed.y, 0);
            float perlinY = Mathf.PerlinNoise(0, time * speed.x);

            newRotation.x += (perlinX - .5f) * intensity.y;
            newRotation.y += (perlinY - .5f) * intensity.x;

            transform.eulerAngles = newRotation;

            if (blur != null && animateBlur)
            {
                // The blur follows the larger of the two noise samples, so it peaks when either
                // axis swings far.
                blur.blurSize = Mathf.Max(perlinX, perlinY) * maxBlur;
            }

            time += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // After the duration ends, the rotation returns exactly to the captured value and the blur
        // is switched off.
        transform.eulerAngles = originalRotation;       
        if (blur != null && animateBlur)
        {
            blur.enabled = false;
        }
    }
}
