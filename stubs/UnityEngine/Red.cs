// Stand-in for the Unity engine (UnityEngine): the legacy WWW download (a CustomYieldInstruction over HttpClient),
// and the PROGRAM_HOSTS setting shared with the RestClient stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Task<Red.Respuesta> tarea;
        Texture2D textura;

        public WWW(string url) { tarea = Red.Pedir("GET", url, null); }

        public override bool keepWaiting { get { return !tarea.IsCompleted; } }

        // Como en Unity, leer el resultado antes de tiempo espera a que llegue.
        Red.Respuesta Respuesta()
        {
            ((IAsyncResult)tarea).AsyncWaitHandle.WaitOne();
            return tarea.IsCompletedSuccessfully ? tarea.Result : null;
        }

        // null si no hubo respuesta; con respuesta, su cuerpo aunque sea un error HTTP.
        public byte[] bytes { get { return Respuesta()?.cuerpo; } }

        // Las cabeceras en mayúsculas, con la línea de estado en "STATUS"; vacías si no hubo respuesta.
        public Dictionary<string, string> responseHeaders
        {
            get
            {
                Red.Respuesta r = Respuesta();
                Dictionary<string, string> d = new Dictionary<string, string>();
                if (r == null) return d;
                foreach (KeyValuePair<string, string> c in r.cabeceras) d[c.Key.ToUpperInvariant()] = c.Value;
                d["STATUS"] = "HTTP/" + r.version + " " + r.codigo + " " + r.razon;
                return d;
            }
        }

        // La imagen descargada; null si no hay bytes o no son una imagen.
        public Texture2D texture
        {
            get
            {
                byte[] b = bytes;
                if (textura == null && b != null)
                {
                    Texture2D t = new Texture2D(2, 2);
                    if (t.LoadImage(b)) textura = t;
                }
                return textura;
            }
        }

        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }

        // Como en Unity, se suelta con using; aquí no retiene nada nativo.
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    // Las peticiones de WWW y de RestClient: PROGRAM_HOSTS desvía los hosts de la lista a una dirección local.
    internal static class Red
    {
        internal class Respuesta
        {
            internal int codigo;
            internal string razon;
            internal string version;
            internal Dictionary<string, string> cabeceras;
            internal byte[] cuerpo;
        }

        static readonly HttpClient cliente = new HttpClient();

        // "models.example=127.0.0.1:8765,...": http plano a esa dirección, con la ruta y la consulta sin cambios.
        internal static string Destino(string url)
        {
            Uri uri = new Uri(url);
            foreach (string par in (Environment.GetEnvironmentVariable("PROGRAM_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = par.Split('=', 2);
                if (kv.Length == 2 && string.Equals(kv[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                    return "http://" + kv[1].Trim() + uri.PathAndQuery;
            }
            return url;
        }

        internal static async Task<Respuesta> Pedir(string metodo, string url, Dictionary<string, string> cabeceras)
        {
            HttpRequestMessage peticion = new HttpRequestMessage(new HttpMethod(metodo), Destino(url));
            if (cabeceras != null) foreach (KeyValuePair<string, string> c in cabeceras) peticion.Headers.TryAddWithoutValidation(c.Key, c.Value);
            using HttpResponseMessage r = await cliente.SendAsync(peticion);
            Respuesta respuesta = new Respuesta { codigo = (int)r.StatusCode, razon = r.ReasonPhrase ?? "", version = r.Version.ToString(2), cabeceras = new Dictionary<string, string>() };
            foreach (KeyValuePair<string, IEnumerable<string>> h in r.Headers.Concat(r.Content.Headers)) respuesta.cabeceras[h.Key] = string.Join(", ", h.Value);
            respuesta.cuerpo = await r.Content.ReadAsByteArrayAsync();
            return respuesta;
        }
    }
}
