// Unity's part for the game's scripts: it loads a scene, then reads typed commands, one a line, and runs
// frames after each; `server` runs the Photon server stand-in instead.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Programa
{
    public static void Main(string[] args)
    {
        if (args[0] == "server")
        {
            Console.WriteLine("Servidor de Photon en el puerto " + PhotonServer.Start(PhotonNetwork.PhotonServerSettings.ServerPort));
            Thread.Sleep(Timeout.Infinite);
        }
        Escenas.Registrar();
        SceneManager.LoadScene(args[0], LoadSceneMode.Single);
        for (string linea; (linea = Console.ReadLine()) != null;) Ejecutar(linea);
        PlayerLoop.Quit();
    }

    public static void Ejecutar(string linea)
    {
        var partes = linea.Split(' ', 3);
        try
        {
            switch (partes[0])
            {
                case "type"://el texto del InputField, si no del Text, del objeto
                    var objeto = GameObject.Find(partes[1]);
                    var texto = partes.Length > 2 ? partes[2] : string.Empty;
                    var campo = objeto.GetComponent<InputField>();
                    if (campo != null) campo.text = texto;
                    else objeto.GetComponent<Text>().text = texto;
                    break;
                case "click"://como un botón
                    foreach (var mb in PlayerLoop.Behaviours())
                    {
                        var metodo = mb.GetType().GetMethod(partes[1]);
                        if (metodo != null) PlayerLoop.Invoke(mb, metodo);
                    }
                    break;
                case "key": Input.keysDown.Add(Enum.Parse<KeyCode>(partes[1])); break;
                case "wait":
                    var fin = DateTime.Now.AddSeconds(double.Parse(partes[1], CultureInfo.InvariantCulture));
                    while (DateTime.Now < fin)
                    {
                        PlayerLoop.RunFrame();
                        Thread.Sleep(20);
                    }
                    break;
                case "show": Mostrar(); break;
                default: Console.WriteLine("Comandos: type NOMBRE TEXTO, click METODO, key TECLA, wait SEGUNDOS, show"); break;
            }
        }
        catch (Exception e) { Console.WriteLine(e.Message); }
        PlayerLoop.RunFrame();
    }

    //cada objeto activo con su padre, su posición y su texto, y las etiquetas de la GUI
    static void Mostrar()
    {
        foreach (var objeto in GameObject.escena.Where(g => g.activeInHierarchy && g.hideFlags == HideFlags.None))
        {
            var padre = objeto.transform.parent;
            var texto = objeto.GetComponent<InputField>()?.text ?? objeto.GetComponent<Text>()?.text;
            Console.WriteLine(objeto.name + (padre == null ? "" : " en " + padre.gameObject.name) + " " + objeto.transform.localPosition
                + (texto == null ? "" : " \"" + texto.Replace("\n", "\\n") + "\""));
        }
        GUILayout.labels.ForEach(label => Console.WriteLine("GUI: " + label));
    }
}
