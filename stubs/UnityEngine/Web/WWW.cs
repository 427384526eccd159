// Stand-in for UnityEngine.WWW: file:// and jar: URLs are read at once, http(s) through one shared HttpClient; a load shows done no earlier than the next frame. LoadFromCacheOrDownload keeps what it loaded in a cache folder under the persistent folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        // Host side: URL prefix -> replacement, applied before loading (points fixed addresses at local folders).
        public static readonly Dictionary<string, string> AddressMap = new Dictionary<string, string>();

        private static readonly HttpClient _client = new HttpClient();

        private readonly string _url;
        private byte[] _bytes;
        private string _error;
        private volatile bool _finished;
        private readonly int _frame = Time.frameCount;
        private int _polls;
        private bool _done;
        private AssetBundle _assetBundle;

        private readonly string _cacheTo;

        public WWW(string url) : this(url, null, null)
        {
        }

        /// <summary>Loads url, or the cached copy of it when one is given; a load of cacheTo's url is kept there.</summary>
        private WWW(string url, string cached, string cacheTo)
        {
            _url = url;
            _cacheTo = cacheTo;
            string address = cached != null ? "file://" + cached : Rewrite(url);
            if (address.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Task.Run(() => Download(address));
                return;
            }
            string path = null;
            if (address.StartsWith("jar:file://", StringComparison.Ordinal))
            {
                int bang = address.IndexOf("!/", StringComparison.Ordinal);
                path = bang < 0 ? null : Path.Combine(address.Substring(11, bang - 11), address.Substring(bang + 2));
            }
            else if (address.StartsWith("file://", StringComparison.Ordinal))
            {
                path = address.Substring(7);
            }
            if (path == null)
            {
                Finish(null, "Unsupported URL: " + url);
            }
            else if (!File.Exists(path))
            {
                Finish(null, "Couldn't open file " + path);
            }
            else
            {
                Finish(File.ReadAllBytes(path), null);
            }
        }

        /// <summary>The cached copy of this version of the bundle at url, as the engine's cache keeps it (by name and version); else a download that is kept there.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            string name = url.Split('?')[0].TrimEnd('/');
            string cached = Path.Combine(Application.persistentDataPath, "UnityCache", name.Substring(name.LastIndexOf('/') + 1), version.ToString());
            return File.Exists(cached) ? new WWW(url, cached, null) : new WWW(url, null, cached);
        }

        public string url
        {
            get { return _url; }
        }

        /// <summary>
        /// True from the frame after the load began, as the engine reports it; a wait that spins on isDone within
        /// that frame sees it done once the file is read, as the engine's loader thread finishes meanwhile.
        /// </summary>
        public bool isDone
        {
            get
            {
                _done |= _finished && (Time.frameCount > _frame || ++_polls > 100);
                return _done;
            }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public string error
        {
            get { return isDone ? _error : null; }
        }

        public byte[] bytes
        {
            get { return isDone && _bytes != null ? _bytes : Array.Empty<byte>(); }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (_assetBundle == null && isDone && _error == null)
                {
                    string path = _url.Split('?')[0].TrimEnd('/');
                    _assetBundle = new AssetBundle(path.Substring(path.LastIndexOf('/') + 1));
                }
                return _assetBundle;
            }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public void Dispose()
        {
        }

        private static string Rewrite(string url)
        {
            string best = null;
            foreach (var prefix in AddressMap.Keys)
            {
                if (url.StartsWith(prefix, StringComparison.Ordinal) && (best == null || prefix.Length > best.Length))
                {
                    best = prefix;
                }
            }
            return best == null ? url : AddressMap[best] + url.Substring(best.Length);
        }

        private async Task Download(string address)
        {
            try
            {
                using (var response = await _client.GetAsync(address))
                {
                    byte[] data = await response.Content.ReadAsByteArrayAsync();
                    Finish(data, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
        }

        private void Finish(byte[] data, string error)
        {
            _bytes = data;
            _error = error;
            if (_cacheTo != null && error == null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_cacheTo));
                File.WriteAllBytes(_cacheTo, data);
            }
            _finished = true;
        }
    }
}
