// Stand-in for RestClient for Unity (Proyecto26): RestClient.Request with a promise (Then, Catch). The request goes
// through HttpClient (and PROGRAM_HOSTS); its result reaches the handlers on the main thread, in a later frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace Proyecto26
{
    public class RequestHelper
    {
        public string Uri { get; set; }
        public string Method { get; set; }
        public Dictionary<string, string> Headers { get; set; }
        public bool EnableDebug { get; set; }
    }

    public class ResponseHelper
    {
        internal ResponseHelper(long statusCode, string text) { StatusCode = statusCode; Text = text; }
        public long StatusCode { get; }
        public string Text { get; }
    }

    // El rechazo de una petición: un error HTTP (su línea de estado) o de red.
    public class RequestException : Exception
    {
        public RequestException(string message) : base(message) { }
    }

    // Una promesa: los manejadores añadidos después de resolverse también reciben el resultado.
    public abstract class PromesaBase
    {
        protected bool terminada;
        protected Exception error;
        readonly List<Action> pendientes = new List<Action>();

        protected void Al(Action accion)
        {
            if (terminada) accion(); else pendientes.Add(accion);
        }

        protected void Terminar(Exception e)
        {
            error = e;
            terminada = true;
            foreach (Action a in pendientes) a();
            pendientes.Clear();
        }
    }

    public class Promise : PromesaBase
    {
        internal void Resolve() { Terminar(null); }
        internal void Reject(Exception e) { Terminar(e); }

        public Promise Catch(Action<Exception> onRejected)
        {
            Promise siguiente = new Promise();
            Al(() =>
            {
                if (error == null) { siguiente.Resolve(); return; }
                try { onRejected(error); siguiente.Resolve(); }
                catch (Exception e) { Debug.LogException(e); siguiente.Reject(e); }
            });
            return siguiente;
        }
    }

    public class Promise<T> : PromesaBase
    {
        T valor;
        internal void Resolve(T v) { valor = v; Terminar(null); }
        internal void Reject(Exception e) { Terminar(e); }

        // Una excepción dentro de onResolved rechaza la promesa siguiente (llega a su Catch).
        public Promise Then(Action<T> onResolved)
        {
            Promise siguiente = new Promise();
            Al(() =>
            {
                if (error != null) { siguiente.Reject(error); return; }
                try { onResolved(valor); siguiente.Resolve(); }
                catch (Exception e) { siguiente.Reject(e); }
            });
            return siguiente;
        }
    }

    public static class RestClient
    {
        // Como el de la biblioteca, un objeto propio corre las corrutinas que esperan las respuestas.
        class Corredor : MonoBehaviour { }
        static Corredor corredor;

        public static Promise<ResponseHelper> Request(RequestHelper options)
        {
            if (corredor == null)
            {
                GameObject g = new GameObject("RestClient");
                UnityEngine.Object.DontDestroyOnLoad(g);
                corredor = g.AddComponent<Corredor>();
            }
            if (options.EnableDebug) Debug.Log("RestClient: " + options.Method + " " + options.Uri);
            Promise<ResponseHelper> promesa = new Promise<ResponseHelper>();
            corredor.StartCoroutine(Esperar(Red.Pedir(options.Method ?? "GET", options.Uri, options.Headers), promesa));
            return promesa;
        }

        static IEnumerator Esperar(Task<Red.Respuesta> tarea, Promise<ResponseHelper> promesa)
        {
            yield return null;
            while (!tarea.IsCompleted) yield return null;
            if (!tarea.IsCompletedSuccessfully)
            {
                promesa.Reject(new RequestException(tarea.Exception?.GetBaseException().Message ?? "Request aborted"));
                yield break;
            }
            Red.Respuesta r = tarea.Result;
            if (r.codigo >= 200 && r.codigo < 300)
                promesa.Resolve(new ResponseHelper(r.codigo, System.Text.Encoding.UTF8.GetString(r.cuerpo)));
            else
                promesa.Reject(new RequestException("HTTP/" + r.version + " " + r.codigo + " " + r.razon));
        }
    }
}
