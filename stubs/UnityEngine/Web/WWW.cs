// Stand-in for UnityEngine.WWW: file:// and jar: URLs are read at once, http(s) through one shared HttpClient.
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
        private volatile bool _isDone;
        private AssetBundle _assetBundle;

        public WWW(string url)
        {
            _url = url;
            string address = Rewrite(url);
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

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public string url
        {
            get { return _url; }
        }

        public bool isDone
        {
            get { return _isDone; }
        }

        public float progress
        {
            get { return _isDone ? 1f : 0f; }
        }

        public string error
        {
            get { return _isDone ? _error : null; }
        }

        public byte[] bytes
        {
            get { return _isDone && _bytes != null ? _bytes : Array.Empty<byte>(); }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (_assetBundle == null && _isDone && _error == null)
                {
                    string path = _url.Split('?')[0].TrimEnd('/');
                    _assetBundle = new AssetBundle(path.Substring(path.LastIndexOf('/') + 1));
                }
                return _assetBundle;
            }
        }

        public override bool keepWaiting
        {
            get { return !_isDone; }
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
            _isDone = true;
        }
    }
}
