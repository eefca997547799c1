// Stand-in for Unity's rendering types (Texture, Texture2D, Material, Renderer, Camera, Canvas,
// Sprite, Resources). Nothing is drawn: textures keep the size that StbImageSharp reads from the
// image data, and materials keep their main texture.
using System.IO;
using System.Linq;
using StbImageSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        /// <summary>
        /// Takes the size of the JPEG or PNG in data; false when it can't be read.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            ImageInfo? info = data == null ? null : ImageInfo.FromStream(new MemoryStream(data));
            if (info == null)
            {
                return false;
            }
            width = info.Value.Width;
            height = info.Value.Height;
            return true;
        }
    }

    public class Material : Object
    {
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
        }

        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material shared;
        private Material instance;

        public Material sharedMaterial
        {
            get => shared;
            set
            {
                shared = value;
                instance = null;
            }
        }

        /// <summary>
        /// The first use gives this renderer its own copy of the material.
        /// </summary>
        public Material material => instance ??= shared == null ? new Material() : new Material(shared);
    }

    public class Sprite : Object
    {
    }

    public class Camera : Component
    {
        /// <summary>
        /// The first enabled camera tagged "MainCamera".
        /// </summary>
        public static Camera main => Engine.Enabled.OfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
    }

    public class Canvas : Component
    {
        public Camera worldCamera { get; set; }
    }

    public static class Resources
    {
        /// <summary>
        /// Nothing to do here: .NET's collector frees what is no longer referenced.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }
    }
}
