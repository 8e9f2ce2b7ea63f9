/*
 * Stand-in for Unity's rendering and asset types (UnityEngine): Camera, Canvas, SpriteRenderer,
 * Sprite, Texture2D, TextAsset, Resources (files in the Resources folder beside the game's
 * assembly) and JsonUtility (System.Text.Json with fields; as in Unity, no string field is left
 * null). Nothing is drawn; a texture keeps the resource path it was loaded from as its name, so the
 * host can tell what is on screen.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect => Screen.width / (float)Screen.height;
        public static Camera main => Engine.FindAll<Camera>().FirstOrDefault(c => c.gameObject.activeInHierarchy);
    }

    public class Canvas : Behaviour { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, name = texture.name };
    }

    public enum TextureFormat { ETC_RGB4 = 34 }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Reads the size from the PNG header; the pixels are not needed.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length < 24 || Encoding.ASCII.GetString(data, 1, 3) != "PNG") return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            name = TextAsset.sources.TryGetValue(data, out string path) ? path : name;
            return true;
        }

        public void Compress(bool highQuality) { }
    }

    public class TextAsset : Object
    {
        internal static readonly ConditionalWeakTable<byte[], string> sources = new ConditionalWeakTable<byte[], string>();
        public byte[] bytes { get; internal set; }
        public string text => Encoding.UTF8.GetString(bytes);
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            byte[] data = File.ReadAllBytes(file);
            if (typeof(T) == typeof(AudioClip)) return AudioClip.FromWav(Path.GetFileName(path), data) as T;
            TextAsset asset = new TextAsset { name = path, bytes = data };
            TextAsset.sources.AddOrUpdate(data, path);
            return asset as T;
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static T FromJson<T>(string json)
        {
            T result = JsonSerializer.Deserialize<T>(json, options);
            NoNullStrings(result);
            return result;
        }

        /// <summary>Unity's serializer has no null string: a field missing from the text reads as "".</summary>
        private static void NoNullStrings(object value)
        {
            if (value is Array items)
                foreach (object item in items) NoNullStrings(item);
            else if (value != null)
                foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    if (field.FieldType == typeof(string)) field.SetValue(value, field.GetValue(value) ?? "");
                    else if (!field.FieldType.IsValueType) NoNullStrings(field.GetValue(value));
        }
    }
}
