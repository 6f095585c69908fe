// Stand-in for the sandbox's web server, on this machine: the three scripts the game calls under
// https://www.spielserver.example/UnityWeb/ (DateiLesen.php, DateiSchreiben.php, DirectoryAnlegen.php),
// kept in the folder "Spielserver" of the run. Other hosts go to the network as before.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityStub
{
    /// <summary>
    /// Answers requests to its one host itself, at once, from files under the folder given to the
    /// constructor, and passes every other request on to an HttpClientHandler. An unknown script
    /// name gets 404. A path that leaves the folder is refused with 403 when creating and 400 when
    /// writing, and reads as a missing file.
    /// </summary>
    public class Spielserver : DelegatingHandler
    {
        public const string Host = "www.spielserver.example";
        readonly string root;

        public Spielserver(string root) : base(new HttpClientHandler()) { this.root = Path.GetFullPath(root); }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            if (request.RequestUri.Host != Host) return base.SendAsync(request, cancellationToken);
            byte[] body = request.Content == null ? new byte[0] : request.Content.ReadAsByteArrayAsync().Result;
            string script = Path.GetFileName(request.RequestUri.AbsolutePath);
            HttpResponseMessage answer = new HttpResponseMessage(HttpStatusCode.OK);
            if (script == "DateiLesen.php")
            {
                // a missing file reads as "!leer!", the game's mark for no content
                string name = WebUtility.UrlDecode(request.RequestUri.Query.Substring(request.RequestUri.Query.IndexOf('=') + 1));
                string path = Pfad(name);
                answer.Content = new ByteArrayContent(path != null && File.Exists(path) ? File.ReadAllBytes(path) : Encoding.UTF8.GetBytes("!leer!"));
            }
            else if (script == "DirectoryAnlegen.php")
            {
                string path = Pfad(Encoding.UTF8.GetString(body));
                if (path == null) answer.StatusCode = HttpStatusCode.Forbidden;
                else Directory.CreateDirectory(path);
            }
            else if (script == "DateiSchreiben.php")
            {
                string name = null;
                byte[] data = null;
                Formular(request, body, (feld, wert) =>
                {
                    if (feld == "dateiname") name = Encoding.UTF8.GetString(wert);
                    else if (feld == "text" || feld == "Bytes") data = wert;
                });
                string path = name == null ? null : Pfad(name);
                if (path == null || data == null) answer.StatusCode = HttpStatusCode.BadRequest;
                else
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllBytes(path, data);
                }
            }
            else answer.StatusCode = HttpStatusCode.NotFound;
            return Task.FromResult(answer);
        }

        // A name the game sends ("./Fehler/Neu/Fehler1/Fehler1.xml") inside the folder, or null outside it.
        string Pfad(string name)
        {
            string path = Path.GetFullPath(Path.Combine(root, name.Trim()));
            return path.StartsWith(root, StringComparison.Ordinal) ? path : null;
        }

        // The fields of a posted form, url-encoded or multipart.
        static void Formular(HttpRequestMessage request, byte[] body, Action<string, byte[]> feld)
        {
            string type = request.Content.Headers.ContentType == null ? "" : request.Content.Headers.ContentType.ToString();
            if (!type.StartsWith("multipart/"))
            {
                foreach (string paar in Encoding.UTF8.GetString(body).Split('&'))
                {
                    int eq = paar.IndexOf('=');
                    if (eq > 0) feld(WebUtility.UrlDecode(paar.Substring(0, eq)), Encoding.UTF8.GetBytes(WebUtility.UrlDecode(paar.Substring(eq + 1))));
                }
                return;
            }
            string grenze = "--" + type.Substring(type.IndexOf("boundary=") + 9).Trim('"');
            string text = Encoding.Latin1.GetString(body);
            foreach (string teil in text.Split(new[] { grenze }, StringSplitOptions.None))
            {
                int kopfEnde = teil.IndexOf("\r\n\r\n");
                int n = teil.IndexOf("name=\"");
                if (kopfEnde < 0 || n < 0 || n > kopfEnde) continue;
                string name = teil.Substring(n + 6, teil.IndexOf('"', n + 6) - n - 6);
                string wert = teil.Substring(kopfEnde + 4);
                if (wert.EndsWith("\r\n")) wert = wert.Substring(0, wert.Length - 2);
                feld(name, Encoding.Latin1.GetBytes(wert));
            }
        }
    }
}
