// Stand-in for the image effect UnityStandardAssets.ImageEffects.BlurOptimized: its switch and blur size; nothing is drawn.
namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : UnityEngine.MonoBehaviour
    {
        public float blurSize;
    }
}
