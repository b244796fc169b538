// The game's scenes as the host builds them: each object named after the script field it fills, with its tags.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Escenas
{
    /// <summary>
    /// Only stores one builder per scene name; SceneManager.LoadScene later clears the scene and
    /// runs the builder for the name it is given.
    /// </summary>
    public static void Registrar()
    {
        SceneManager.builders["Petalos"] = () =>
        {
            Objeto("NombreP", typeof(InputField));
            Objeto("meQuiereP", typeof(Text));
            // Escena comes last because it fills fields through GameObject.Find, so NombreP and
            // meQuiereP must already exist to reach the fields with those names.
            Escena("Petalos", typeof(DatosPetalos), typeof(SharePetalos));
        };
        SceneManager.builders["TermometroUI"] = () =>
        {
            Objeto("Nombre1", typeof(InputField));
            Objeto("Nombre2", typeof(InputField));
            Objeto("porcentajeTxt", typeof(Text));
            Escena("TermometroUI", typeof(TermometroUIScript), typeof(ShareAndRate));
        };
        SceneManager.builders["Damas"] = () =>
        {
            // These entries are functions that create the objects when called; none is created
            // here, so Escena cannot fill a field with them.
            PhotonNetwork.prefabs["Tablero"] = () => Objeto("Tablero", null, "Tablero");
            for (int i = 1; i <= 24; i++)
            {
                // Declared inside the loop so each lambda captures its own name, giving 24 entries
                // from Pieza (1) to Pieza (24).
                string pieza = "Pieza (" + i + ")";
                PhotonNetwork.prefabs[pieza] = () => Objeto(pieza);
            }
            Sala();
            Objeto("listaDatosTxt", typeof(Text));
            Escena("Damas", typeof(NetworkScript), typeof(PhotonView));
        };
        SceneManager.builders["ChatSala"] = () =>
        {
            PhotonNetwork.prefabs["labelChat"] = () => Objeto("labelChat", typeof(Text), "labelChat");
            Sala();
            Objeto("MoldeOnline2", null, "MoldeOnline2");
            // The receiver is evaluated first, so the Text object is created before inputChat and
            // then made its child; Find("Text") reaches it only while inputChat is active.
            Objeto("Text", typeof(Text)).transform.SetParent(Objeto("inputChat", typeof(InputField), "inputChat").transform, false);
            Objeto("nombreUsuario", typeof(Text));
            Escena("ChatSala", typeof(ChatNetwork), typeof(PhotonView));
        };
        SceneManager.builders["Chat"] = () =>
        {
            Objeto("playerName", typeof(InputField));
            Objeto("messageInput", typeof(InputField));
            foreach (var texto in new[] { "connectionState", "msgArea", "Name", "panelConectados" }) Objeto(texto, typeof(Text));
            Objeto("joinBT");
            Objeto("vlg", typeof(VerticalLayoutGroup));
            Escena("Chat", typeof(PhotonChatScript));
        };
    }

    //el menú de una sala en línea
    static void Sala()
    {
        // Both Damas and ChatSala call this before their own objects, so the names exist when
        // Escena runs.
        Objeto("Host", typeof(InputField));
        Objeto("Client", typeof(InputField));
        Objeto("btHost");
        Objeto("btClient");
        Objeto("MoldeOnline", null, "MoldeOnline");
    }

    /// <summary>
    /// The GameObject constructor already adds a Transform; a null componente leaves an object that
    /// can only be found by name or tag.
    /// </summary>
    static GameObject Objeto(string nombre, Type componente = null, string tag = "Untagged")
    {
        var objeto = new GameObject(nombre) { tag = tag };
        if (componente != null) objeto.AddComponent(componente);
        return objeto;
    }

    //los scripts, con cada campo que lleva el nombre de un objeto lleno con él; la vista de la escena tiene el id 1
    static void Escena(string nombre, params Type[] scripts)
    {
        var objeto = Objeto(nombre);
        foreach (var script in scripts) objeto.AddComponent(script);
        // GetFields() returns public static fields as well, so a static field whose name matches
        // an object is set too; a field with no matching object keeps its value.
        foreach (var mb in objeto.GetComponents<MonoBehaviour>())
        {
            foreach (var campo in mb.GetType().GetFields())
            {
                var lleno = GameObject.Find(campo.Name);
                // For example, the InputField field Nombre1 gets the InputField of the object
                // Nombre1; a GameObject field gets the object itself, and an object without the
                // component gives null.
                if (lleno != null) campo.SetValue(mb, campo.FieldType == typeof(GameObject) ? lleno : lleno.GetComponent(campo.FieldType));
            }
        }
        var vista = objeto.GetComponent<PhotonView>();
        if (vista != null) vista.viewID = 1;
    }
}
