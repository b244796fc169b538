// A scene driven here by the example's commands and frames against the server stand-in on a free port,
// and a second player as a child process of the example.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Juego
{
    /// <summary>
    /// One server serves the whole run, on a port the system picks when 0 is passed. Tests run one
    /// at a time because they share it and the static scene.
    /// </summary>
    static readonly int puerto = PhotonServer.Start(0);

    public static void Cargar(string escena, params string[] comandos)
    {
        // This is set before loading so the scene connects to the test server, and each child
        // player copies these settings.
        PhotonNetwork.PhotonServerSettings.ServerPort = puerto;
        Escenas.Registrar();
        SceneManager.LoadScene(escena, LoadSceneMode.Single);
        Comandos(comandos);
    }

    public static void Comandos(params string[] comandos)
    {
        foreach (var comando in comandos) Programa.Ejecutar(comando);
    }

    public static T Objeto<T>(string nombre) => GameObject.Find(nombre).GetComponent<T>();
    public static string Texto(string nombre) => Objeto<Text>(nombre).text;
}

public class Jugador
{
    readonly Process proceso;
    readonly StringBuilder salida = new StringBuilder();

    public Jugador(string escena, params string[] comandos)
    {
        // Each player gets a fresh folder, because the stub reads the settings file from the
        // working directory first.
        var carpeta = Directory.CreateTempSubdirectory().FullName;//con los ajustes que apuntan al servidor de la prueba
        File.WriteAllText(Path.Combine(carpeta, "PhotonServerSettings.json"), JsonSerializer.Serialize(PhotonNetwork.PhotonServerSettings));
        proceso = Process.Start(new ProcessStartInfo("dotnet", new[] { Path.Combine(AppContext.BaseDirectory, "Example.dll"), escena })
            { WorkingDirectory = carpeta, RedirectStandardInput = true, RedirectStandardOutput = true });
        proceso.OutputDataReceived += (s, e) => { lock (salida) salida.AppendLine(e.Data); };
        proceso.BeginOutputReadLine();
        foreach (var comando in comandos) proceso.StandardInput.WriteLine(comando);
    }

    string Salida { get { lock (salida) return salida.ToString(); } }

    //corre cuadros aquí mientras espera al otro jugador
    void Correr(Func<bool> hasta)
    {
        var fin = DateTime.Now.AddSeconds(30);
        // Frames keep running here so the host answers the guest. After 30 s the test fails and
        // shows the child's output.
        while (!hasta()) { Assert.True(DateTime.Now < fin, Salida); Juego.Comandos("wait 0.1"); }
    }

    public void Esperar(string texto) => Correr(() => Salida.Contains(texto));

    public string Terminar()
    {
        // Closing stdin means no more commands, and frames then run here until the child exits.
        proceso.StandardInput.Close();
        Correr(() => proceso.HasExited);
        // WaitForExit without a timeout also waits for the redirected output to drain, so Salida
        // is complete.
        proceso.WaitForExit();
        return Salida;
    }
}
