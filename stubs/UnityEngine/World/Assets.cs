// Stand-in for UnityEngine's assets: Resources.Load from a text folder and host prefabs, blank textures, sprites, materials and shaders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Func<GameObject>> _factories = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        /// <summary>Folder of the text assets (host setting).</summary>
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Registers the factory that builds the prefab at a Resources path (host side).</summary>
        public static void RegisterPrefab(string path, Func<GameObject> factory)
        {
            _factories[path] = factory;
            _cache.Remove(Key(path, typeof(GameObject)));
        }

        /// <summary>Forgets every loaded asset, so that the next Load builds it again; factories stay registered.</summary>
        public static void ClearPrefabCache()
        {
            _cache.Clear();
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        private static string Key(string path, Type type)
        {
            return type.FullName + ":" + path;
        }

        private static Object Load(string path, Type type)
        {
            var key = Key(path, type);
            if (_cache.TryGetValue(key, out var cached) && cached)
            {
                return cached;
            }
            var found = Create(path, type);
            if (found != null)
            {
                _cache[key] = found;
            }
            return found;
        }

        private static Object Create(string path, Type type)
        {
            var name = Path.GetFileName(path);
            if (type.IsAssignableFrom(typeof(TextAsset)) && !_factories.ContainsKey(path))
            {
                var file = FindTextFile(path);
                if (file != null)
                {
                    return new TextAsset(File.ReadAllText(file)) { name = name };
                }
                if (type == typeof(TextAsset))
                {
                    return null;
                }
            }
            if (type == typeof(GameObject))
            {
                // A path with no registered factory still yields a blank GameObject named after
                // the path's last part, where Unity's Resources.Load returns null for a path with
                // no asset.
                return Engine.CreateAsset(_factories.TryGetValue(path, out var factory) ? factory : () => new GameObject(name));
            }
            if (type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
            {
                var prefab = (GameObject)Load(path, typeof(GameObject));
                return type == typeof(Object) ? prefab : prefab.GetComponent(type);
            }
            // Any other type, such as Texture2D, Sprite or Material, gets a blank placeholder for
            // every path, where Unity would return null when no such asset exists.
            var placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = name;
            return placeholder;
        }

        private static string FindTextFile(string path)
        {
            var folder = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            var name = Path.GetFileName(path);
            return Directory.GetFiles(folder)
                .Where(f => Path.GetFileNameWithoutExtension(f) == name)
                .OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault();
        }
    }

    public class TextAsset : Object
    {
        private readonly string _text;

        public TextAsset(string text)
        {
            _text = text;
        }

        public string text
        {
            get { return _text; }
        }
    }

    public class Texture2D : Object
    {
        private Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; internal set; }

        public int height { get; internal set; }
    }

    public static class ImageConversion
    {
        private static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        /// <summary>Reads the size of a PNG image into the texture; other data is refused. Pixels are not kept.</summary>
        public static bool LoadImage(Texture2D texture, byte[] data)
        {
            // Unity's LoadImage also accepts JPG data, which makes this return false.
            if (data == null || data.Length < 24 || !data.Take(8).SequenceEqual(PngSignature))
            {
                return false;
            }
            texture.width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            texture.height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored and the sprite keeps no texture, unlike Unity's
            // Sprite, which exposes all three.
            return new Sprite { name = texture.name };
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        /// <summary>Every name finds a shader; the same name gives the same shader.</summary>
        public static Shader Find(string name)
        {
            if (!_shaders.TryGetValue(name, out var shader))
            {
                // Unity's Shader.Find returns null for a name with no shader; this stub never
                // does.
                shader = new Shader { name = name };
                _shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        [NonSerialized]
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        [NonSerialized]
        private readonly HashSet<string> _keywords = new HashSet<string>();

        private Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTextureScale = source.mainTextureScale;
            _values = new Dictionary<string, object>(source._values);
            _keywords = new HashSet<string>(source._keywords);
        }

        public Shader shader { get; set; }

        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);

        public void SetFloat(string propertyName, float value)
        {
            _values[propertyName] = value;
        }

        public void SetColor(string propertyName, Color value)
        {
            _values[propertyName] = value;
        }

        public void SetVector(string propertyName, Vector4 value)
        {
            _values[propertyName] = value;
        }

        public Vector4 GetVector(string propertyName)
        {
            // A value set with SetColor reads back here as zero, whereas Unity treats colors and
            // vectors as one kind of property, so GetVector returns the color.
            return _values.TryGetValue(propertyName, out var value) && value is Vector4 v ? v : default(Vector4);
        }

        public bool IsKeywordEnabled(string keyword)
        {
            return _keywords.Contains(keyword);
        }

        public void EnableKeyword(string keyword)
        {
            _keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword)
        {
            _keywords.Remove(keyword);
        }
    }
}
