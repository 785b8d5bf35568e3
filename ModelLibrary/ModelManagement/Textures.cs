using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using ModelLibrary;
using Objects;
using Objects.Material;

namespace ModelManagement
{
    public static partial class OpenModelOperations
    {
        /// <summary>Folder of the texture images in a session folder.</summary>
        public const string TexturesDir = "Textures";

        /// <summary>
        /// Loads the texture of each material that names one from the Textures folder of the
        /// session for the device (none when its image is missing) and gives the shells their
        /// material's texture on every face.
        /// </summary>
        public static void InitTexture(string sessionDir, Collections collections, GraphicsDevice device)
        {
            string dir = Path.Combine(sessionDir ?? "", TexturesDir);
            foreach (MaterialBase m in collections.Templates.Values.OfType<MaterialBase>())
            {
                m.Texture = null;
                string file = string.IsNullOrEmpty(m.TextureFileName) ? null : Path.Combine(dir, m.TextureFileName);
                if (file == null || !File.Exists(file))
                    continue;
                using (var image = System.Drawing.Image.FromFile(file))
                    m.Texture = new Texture2D(device, image.Width, image.Height);
            }
            foreach (Vertex v in collections.Vertices.Collection.Values)
            {
                Texture2D texture = (collections.Templates.TryGetValue(v.MaterialKey, out var t) ? t as MaterialBase : null)?.Texture;
                for (int i = 0; i < v.Textures.Length; i++)
                    v.Textures[i] = texture;
            }
        }
    }
}

namespace DBModelManager
{
    public partial class dbModelManager
    {
        /// <summary>
        /// Loads the textures of the model's materials from the session folder for the device
        /// (as when a model is opened).
        /// </summary>
        public void UpdateTextureCollection(string sessionDir, Collections collections, GraphicsDevice device)
        {
            ModelManagement.OpenModelOperations.InitTexture(sessionDir, collections, device);
        }
    }
}
