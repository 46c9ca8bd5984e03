using System;
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Base de las pruebas: una escena nueva montada por Escena, con PROGRAM_DATA en una carpeta temporal.
public abstract class Prueba : IDisposable
{
    protected readonly string datos = Path.Combine(Path.GetTempPath(), "prueba_" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> registro = new List<string>();

    protected Prueba(Action antes = null)
    {
        Environment.SetEnvironmentVariable("PROGRAM_DATA", datos);
        Application.logMessageReceived += Anotar;
        antes?.Invoke();
        Escena.Construir();
    }

    void Anotar(string texto, string pila, LogType tipo) { registro.Add(tipo + ": " + texto); }

    protected static void Frames(int n) { for (int i = 0; i < n; i++) Motor.Frame(); }
    protected static void Cerca(Vector3 esperado, Vector3 real) { Assert.True(esperado == real, esperado + " != " + real); }
    protected static GameObject Obj(string nombre) { return Consola.Objeto(nombre); }

    public void Dispose()
    {
        Application.logMessageReceived -= Anotar;
        Environment.SetEnvironmentVariable("PROGRAM_DATA", null);
        try { Directory.Delete(datos, true); } catch (IOException) { }
    }
}
