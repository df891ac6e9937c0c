// Stand-in for Unity's rendering: renderers with their materials, sprites and the camera. Nothing is drawn.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        bool ownsMaterial;

        // The renderer's own copy of its shared material, made the first time it is read.
        public Material material
        {
            get
            {
                if (!ownsMaterial && sharedMaterial != null)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownsMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownsMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Camera : Component
    {
        public float fieldOfView = 60;
    }
}
