/*
 * A collectible that spins its first child's transform every frame. When thrown, it is tagged as a
 * projectile for a cooldown, after which it may be destroyed depending on GameInfo's lose mode.
 */
using UnityEngine;
using System.Collections;

public class Collectible : MonoBehaviour
{
    Transform graphics;
    public float cooldown = 0.5f;
    public Vector3 spinEulerAngles = new Vector3(30f, 30f, 30f);

    void Start()
    {
        setupGraphics();
    }

    void Update()
    {
        spinGraphics();
    }

    protected void setupGraphics()
    {
        // Index 0 is this object's own transform, so index 1 is the first child in hierarchy
        // order.
        graphics = GetComponentsInChildren<Transform>()[1];
    }

    protected void spinGraphics()
    {
        if(graphics != null)
        {
            graphics.Rotate(spinEulerAngles * Time.deltaTime);
        }
    }

    public void startCooldown()
    {
        // The coroutine is started by name, so it can only be stopped by that same name string.
        StartCoroutine("coolDown");
    }

    private IEnumerator coolDown()
    {
        tag = "Projectile";

        yield return new WaitForSeconds(cooldown);

        if(GameInfo.loseThrownCollectibesMode == GameInfo.LoseThrownCollectibesMode.Always)
        {
            Destroy(gameObject);
        }

        // Destroy takes effect at the end of the frame, so the tag is still reset on a collectible
        // that is about to be destroyed.
        tag = "Collectible";
    }
}
