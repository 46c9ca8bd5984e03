// Sustituye a los servidores del catálogo (models.example/api/app_data) y de recursos (assets.example).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class Servidor
{
    // Escucha en 127.0.0.1:puerto y atiende cada petición en segundo plano hasta que se pare el HttpListener.
    public static HttpListener Iniciar(int puerto, params string[] carpetas)
    {
        string[] raices = carpetas.Select(Path.GetFullPath).ToArray();
        HttpListener oyente = new HttpListener();
        oyente.Prefixes.Add("http://127.0.0.1:" + puerto + "/");
        oyente.Start();
        Task.Run(async () =>
        {
            while (oyente.IsListening)
            {
                HttpListenerContext contexto;
                try { contexto = await oyente.GetContextAsync(); }
                catch (Exception) { break; }
                _ = Task.Run(() => Atender(contexto, raices));
            }
        });
        return oyente;
    }

    static void Atender(HttpListenerContext contexto, string[] raices)
    {
        HttpListenerRequest peticion = contexto.Request;
        HttpListenerResponse respuesta = contexto.Response;
        int estado = 500;
        try
        {
            string ruta = Uri.UnescapeDataString(peticion.Url.AbsolutePath);
            string[] partes = ruta.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (peticion.HttpMethod != "GET")
                estado = Responder(respuesta, 405, "text/plain", Encoding.UTF8.GetBytes("solo GET"));
            else if (partes.Length >= 3 && partes.Length <= 4 && partes[0] == "api" && partes[1] == "app_data")
                estado = ResponderApi(respuesta, raices, partes.Length == 4 ? partes[3] : null, peticion.QueryString["category_id"]);
            else
                estado = ResponderArchivo(respuesta, raices, ruta);
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + e.Message);
            try { estado = Responder(respuesta, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
        }
        Console.WriteLine(peticion.HttpMethod + " " + peticion.Url.PathAndQuery + " -> " + estado);
    }

    static int ResponderApi(HttpListenerResponse respuesta, string[] raices, string id, string categoria)
    {
        string archivo = raices.Select(r => Path.Combine(r, "catalogo.json")).FirstOrDefault(File.Exists);
        if (archivo == null) return NoEncontrado(respuesta);
        JObject catalogo = JObject.Parse(File.ReadAllText(archivo));
        JArray items = catalogo["items"] as JArray ?? new JArray();
        JToken datos;
        if (id != null)
        {
            datos = items.FirstOrDefault(i => (string)i["id"] == id);
            if (datos == null) return NoEncontrado(respuesta);
        }
        else if (categoria != null)
            datos = new JObject { ["items"] = new JArray(items.Where(i => (string)i["categoria"] == categoria)) };
        else
            datos = new JObject { ["navegacion"] = catalogo["navegacion"] ?? new JArray() };
        string texto = new JObject { ["data"] = datos }.ToString(Formatting.None);
        return Responder(respuesta, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(texto));
    }

    static int ResponderArchivo(HttpListenerResponse respuesta, string[] raices, string ruta)
    {
        foreach (string raiz in raices)
        {
            string archivo = Path.GetFullPath(Path.Combine(raiz, ruta.TrimStart('/')));
            if (!archivo.StartsWith(raiz.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar)) continue;
            if (File.Exists(archivo)) return Responder(respuesta, 200, TipoDeContenido(archivo), File.ReadAllBytes(archivo));
        }
        return NoEncontrado(respuesta);
    }

    static string TipoDeContenido(string archivo)
    {
        switch (Path.GetExtension(archivo).ToLowerInvariant())
        {
            case ".json": return "application/json";
            case ".png": return "image/png";
            case ".jpg": case ".jpeg": return "image/jpeg";
            case ".glb": return "model/gltf-binary";
            case ".gltf": return "model/gltf+json";
            default: return "application/octet-stream";
        }
    }

    static int NoEncontrado(HttpListenerResponse respuesta)
    {
        return Responder(respuesta, 404, "text/plain", Encoding.UTF8.GetBytes("no encontrado"));
    }

    static int Responder(HttpListenerResponse respuesta, int estado, string tipo, byte[] cuerpo)
    {
        respuesta.StatusCode = estado;
        respuesta.ContentType = tipo;
        respuesta.ContentLength64 = cuerpo.Length;
        respuesta.OutputStream.Write(cuerpo, 0, cuerpo.Length);
        respuesta.Close();
        return estado;
    }

    static int Main(string[] args)
    {
        int puerto;
        if (args.Length < 2 || !int.TryParse(args[0], out puerto))
        {
            Console.Error.WriteLine("uso: dotnet run --project stubs/Servidor -- PUERTO CARPETA...");
            return 2;
        }
        Iniciar(puerto, args.Skip(1).ToArray());
        Console.WriteLine("Servidor escuchando en http://127.0.0.1:" + puerto + "/ (" + string.Join(", ", args.Skip(1)) + ")");
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
