using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base de las pruebas: una escena nueva montada por Escena, con PROGRAM_DATA en una carpeta temporal.
public abstract class Prueba : IDisposable
{
    protected readonly string datos = Path.Combine(Path.GetTempPath(), "prueba_" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> registro = new List<string>();
    protected HttpListener servidor;

    protected Prueba(Action antes = null)
    {
        Environment.SetEnvironmentVariable("PROGRAM_DATA", datos);
        Application.logMessageReceived += Anotar;
        antes?.Invoke();
        Escena.Construir();
    }

    void Anotar(string texto, string pila, LogType tipo) { registro.Add(tipo + ": " + texto); }

    // El sustituto del servidor en un puerto libre, con PROGRAM_HOSTS apuntando a él.
    protected void IniciarServidor(string carpeta)
    {
        TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
        libre.Start();
        int puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
        libre.Stop();
        Environment.SetEnvironmentVariable("PROGRAM_HOSTS", "models.example=127.0.0.1:" + puerto + ",assets.example=127.0.0.1:" + puerto);
        servidor = Servidor.Iniciar(puerto, carpeta);
    }

    protected static void Frames(int n) { for (int i = 0; i < n; i++) Motor.Frame(); }
    protected static void Cerca(Vector3 esperado, Vector3 real) { Assert.True(esperado == real, esperado + " != " + real); }
    protected static GameObject Obj(string nombre) { return Consola.Objeto(nombre); }
    protected static bool Hay(string nombre) { return GameObject.Find(nombre) != null; }
    protected static void Pulsar(string nombre) { Consola.Ejecutar("click \"" + nombre + "\""); }
    protected static string Texto(string nombre) { return Obj(nombre).GetComponentInChildren<Text>(true).text; }
    protected static Vector3 Escala(string nombre) { return Obj(nombre).transform.localScale; }
    // Un arrastre del puntero: lo arrastrado avanza cada frame lo que dista el puntero del sitio donde se pulsó.
    protected static void Arrastrar(int dx, int dy, int frames)
    {
        Consola.Ejecutar("mouse down 960 540");
        Frames(1);
        Consola.Ejecutar("mouse move " + (960 + dx) + " " + (540 + dy));
        Frames(frames);
        Consola.Ejecutar("mouse up " + (960 + dx) + " " + (540 + dy));
        Frames(1);
    }
    protected bool Avisa(string texto) { return registro.Any(l => l.StartsWith("Warning") && l.Contains(texto)); }

    // Las respuestas llegan en otro frame: corre frames hasta que se cumpla (o falla a los ~5 s).
    protected static void Esperar(Func<bool> hecho)
    {
        for (int i = 0; i < 1000 && !hecho(); i++) { Frames(1); Thread.Sleep(5); }
        Assert.True(hecho());
    }

    public virtual void Dispose()
    {
        servidor?.Close();
        Environment.SetEnvironmentVariable("PROGRAM_HOSTS", null);
        Application.logMessageReceived -= Anotar;
        Environment.SetEnvironmentVariable("PROGRAM_DATA", null);
        try { Directory.Delete(datos, true); } catch (IOException) { }
    }
}

// El marco de la pérgola híbrida listo para construir, contra el servidor con sus modelos de relleno.
public abstract class PruebaHibrida : Prueba
{
    protected PruebaHibrida()
    {
        IniciarServidor(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/Servidor/contenido"));
    }

    protected static PergolaHibridaController Ctrl { get { return Obj("Accionador").GetComponent<PergolaHibridaController>(); } }
    protected static PergolaHibridaBuilder B { get { return Obj("Accionador").GetComponent<PergolaHibridaBuilder>(); } }
    protected static UserRotateTouch Urt { get { return Obj("Accionador").GetComponent<UserRotateTouch>(); } }
    protected static Slider Sld(string n) { return Obj(n).GetComponent<Slider>(); }

    protected static void Construir(string tipo = "gazebo", string largo = "4", string proyeccion = "3")
    {
        Obj("largo").GetComponent<InputField>().Escribir(largo);
        Obj("proyeccion").GetComponent<InputField>().Escribir(proyeccion);
        Pulsar("bt_" + tipo);
        Esperar(() => B.ModeloConstruido && Escala("cargando_pnl") == Vector3.zero);
    }
}
