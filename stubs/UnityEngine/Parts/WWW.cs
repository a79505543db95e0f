// Stand-in for the game engine: WWW download (file:// read from disk, http(s) fetched on a background task; loopback hosts only).
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient { Timeout = System.TimeSpan.FromSeconds(30) };
        volatile bool done;
        byte[] data;
        string err;

        public override bool keepWaiting => !done;
        public string error => done ? err : null;
        public byte[] bytes => done ? data ?? new byte[0] : new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2); if (done) t.LoadImage(bytes); return t; }
        }

        public WWW(string url)
        {
            if (url.StartsWith("file://"))
            {
                try { data = System.IO.File.ReadAllBytes(System.Uri.UnescapeDataString(url.Substring(7))); }
                catch (System.Exception e) { err = e.Message; }
                done = true;
            }
            else if (System.Uri.TryCreate(url, System.UriKind.Absolute, out System.Uri u) && (u.Scheme == "http" || u.Scheme == "https"))
            {
                if (!u.IsLoopback) { err = "Cannot connect to destination host (only loopback is reachable)"; done = true; }
                else Task.Run(() => Fetch(u));
            }
            else { err = "Unsupported URL"; done = true; }
        }

        async Task Fetch(System.Uri u)
        {
            try
            {
                using (var r = await http.GetAsync(u))
                {
                    data = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) err = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (System.Exception e) { err = e.Message; }
            done = true;
        }
    }
}
