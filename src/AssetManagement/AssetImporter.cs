/*
 * Reads every embedded JSON resource whose name starts with the ObraVel.Assets.ModAssets. prefix
 * and builds Unity objects from it. For each model it builds a mesh with one submesh per triangle
 * list and one Standard-shader material per listed colour. For each sprite it decodes a texture
 * from the bytes and wraps it in a whole-image sprite with a centred pivot. Initialize drives both
 * import methods, and a missing models or sprites array counts as empty.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace ObraVel.AssetManagement
{
    /// <summary>
    /// Turns each embedded ModAssetBundle (JSON under ObraVel.Assets.ModAssets.) into meshes with their
    /// materials and into sprites, found afterwards by name.
    /// </summary>
    public static class AssetImporter
    {
        private const string Prefix = "ObraVel.Assets.ModAssets.";
        private static bool initialized;

        public static void Initialize()
        {
            if (initialized) return;
            // The flag is set before any work, so a later call does nothing even if an earlier
            // import threw partway.
            initialized = true;
            Assembly asm = Assembly.GetExecutingAssembly();
            foreach (string resource in asm.GetManifestResourceNames())
            {
                // An ordinal comparison keeps the prefix test exact and independent of culture.
                if (!resource.StartsWith(Prefix, StringComparison.Ordinal)) continue;
                using (StreamReader reader = new StreamReader(asm.GetManifestResourceStream(resource)))
                {
                    ModAssetBundle bundle = JsonUtility.FromJson<ModAssetBundle>(reader.ReadToEnd());
                    foreach (ModelAsset model in bundle.models ?? Array.Empty<ModelAsset>()) ImportModel(model);
                    foreach (SpriteAsset sprite in bundle.sprites ?? Array.Empty<SpriteAsset>()) ImportSprite(sprite);
                    Debug.Log($"[ObraVel] Mod assets imported: {resource} | models={bundle.models?.Length ?? 0} | sprites={bundle.sprites?.Length ?? 0}");
                }
            }
        }

        private static void ImportModel(ModelAsset model)
        {
            Mesh mesh = new Mesh { name = model.name, vertices = model.vertices, normals = model.normals, uv = model.textures };
            int[][] submeshes = model.submeshes ?? Array.Empty<int[]>();
            mesh.subMeshCount = submeshes.Length;
            // Triangle list i becomes submesh i, so a model with no submeshes ends with
            // subMeshCount 0.
            for (int i = 0; i < submeshes.Length; i++) mesh.SetTriangles(submeshes[i], i);
            foreach (Color color in model.materials ?? Array.Empty<Color>())
                new Material(Shader.Find("Standard")) { name = model.name, color = color };
        }

        private static void ImportSprite(SpriteAsset asset)
        {
            // LoadImage resizes the texture to the decoded image, so the 1x1 size is only a start
            // and the sprite rect covers the whole picture.
            Texture2D texture = new Texture2D(1, 1);
            ImageConversion.LoadImage(texture, asset.data);
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            sprite.name = asset.name;
        }
    }
}
