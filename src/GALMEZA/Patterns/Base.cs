using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Patterns
{
    /// <summary>
    /// Shared helpers: file and XML storage, WWW loading, vector parsing and small UI effects.
    /// </summary>
    public static class Base
    {
        public enum SaveMode
        {
            Rewrite
        }

        public static class XmlSerial
        {
            public static string GetXML<T>(T data)
            {
                var serializer = new XmlSerializer(typeof(T));
                using (var writer = new StringWriter())
                {
                    serializer.Serialize(writer, data);
                    return writer.ToString();
                }
            }

            public static T ParceXML<T>(string text)
            {
                var serializer = new XmlSerializer(typeof(T));
                using (var reader = new StringReader(text))
                {
                    return (T)serializer.Deserialize(reader);
                }
            }

            /// <summary>
            /// Returns default(T) instead of throwing when the text does not parse.
            /// </summary>
            public static T SafeParceXML<T>(string text)
            {
                try
                {
                    return ParceXML<T>(text);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("[XmlSerial] Parse failed: " + e.Message);
                    return default(T);
                }
            }

            /// <summary>
            /// Returns default(T) when the file is missing or does not parse.
            /// </summary>
            public static T ReadXml<T>(string path)
            {
                try
                {
                    return ParceXML<T>(File.ReadAllText(path));
                }
                catch (Exception e)
                {
                    Debug.LogWarning("[XmlSerial] Read failed " + path + ": " + e.Message);
                    return default(T);
                }
            }
        }

        public static T SafeParceXML<T>(this string text)
        {
            return XmlSerial.SafeParceXML<T>(text);
        }

        public static void SaveFile(byte[] data, string path, SaveMode mode)
        {
            var folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllBytes(path, data);
        }

        /// <summary>
        /// Reads each byte as one char, the reverse of the char-to-byte saves; null when the file is missing.
        /// </summary>
        public static string LoadFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogWarning("[Base] No file " + path);
                return null;
            }
            return Encoding.Latin1.GetString(File.ReadAllBytes(path));
        }

        /// <summary>
        /// Where value lies between min and max, clamped to 0..1.
        /// </summary>
        public static float Percents(float value, float min, float max)
        {
            if (max <= min)
            {
                return value >= max ? 1f : 0f;
            }
            return Mathf.Clamp01((value - min) / (max - min));
        }

        /// <summary>
        /// Parses a time written by DateTime.ToString, in the current culture or else the invariant
        /// one; text that parses in neither gives DateTime.MinValue, a time already passed.
        /// </summary>
        public static DateTime ToDateTime(this string value)
        {
            DateTime result;
            if (!DateTime.TryParse(value, out result))
                DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
            return result;
        }

        /// <summary>
        /// Parses "(x, y, z)" as written by Vector3.ToString; unparsable text gives defaultValue.
        /// </summary>
        public static Vector3 ToVector(this string value, Vector3 defaultValue = default(Vector3))
        {
            if (string.IsNullOrEmpty(value))
            {
                return defaultValue;
            }
            var parts = value.Trim('(', ')', ' ').Split(',');
            var result = new float[3];
            if (parts.Length != 3)
            {
                return defaultValue;
            }
            for (int i = 0; i < 3; i++)
            {
                if (!float.TryParse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result[i]))
                {
                    return defaultValue;
                }
            }
            return new Vector3(result[0], result[1], result[2]);
        }

        /// <summary>
        /// Keeps each axis inside the box from root to root + size.
        /// </summary>
        public static Vector3 Clamp(this Vector3 value, Vector3 root, Vector3 size)
        {
            var max = root + size;
            return new Vector3(Mathf.Clamp(value.x, root.x, max.x), Mathf.Clamp(value.y, root.y, max.y), Mathf.Clamp(value.z, root.z, max.z));
        }

        public static void SetLayerRecursive(this GameObject go, int layer)
        {
            go.layer = layer;
            foreach (Transform child in go.transform)
            {
                child.gameObject.SetLayerRecursive(layer);
            }
        }

        /// <summary>
        /// Puts the symbol before every capital letter but the first: "StarterPack" -> "Starter Pack".
        /// </summary>
        public static string InsertSymbol(string text, char symbol)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            var builder = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (i > 0 && char.IsUpper(text[i]) && text[i - 1] != symbol)
                {
                    builder.Append(symbol);
                }
                builder.Append(text[i]);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Fades the image's colour to target over time seconds, then calls callback.
        /// </summary>
        public static IEnumerator ColorFade(Image image, Color target, float time, Action callback)
        {
            var start = image.color;
            for (float t = 0; t < time; t += Time.deltaTime)
            {
                image.color = Color.Lerp(start, target, t / time);
                yield return null;
            }
            image.color = target;
            callback?.Invoke();
        }

        public static IEnumerator WWWLoad(string url, Action<float> progress, Action<string> error, Action<string> data)
        {
            return Load(url, progress, error, www => data?.Invoke(www.text));
        }

        public static IEnumerator WWWLoad(string url, Action<float> progress, Action<string> error, Action<byte[]> data)
        {
            return Load(url, progress, error, www => data?.Invoke(www.bytes));
        }

        public static IEnumerator WWWLoad(string url, Action<float> progress, Action<string> error, Action<Texture2D> data)
        {
            return Load(url, progress, error, www =>
            {
                var texture = new Texture2D(1, 1);
                texture.LoadImage(www.bytes);
                data?.Invoke(texture);
            });
        }

        /// <summary>
        /// Reports progress each frame, then hands the result to loaded, or the error text to error.
        /// </summary>
        private static IEnumerator Load(string url, Action<float> progress, Action<string> error, Action<WWW> loaded)
        {
            using (var www = new WWW(url))
            {
                while (!www.isDone)
                {
                    progress?.Invoke(www.progress);
                    yield return null;
                }
                progress?.Invoke(1f);

                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogWarning("[Base] WWWLoad " + url + " error: " + www.error);
                    error?.Invoke(www.error);
                    yield break;
                }
                loaded(www);
            }
        }
    }
}
