/*
 * Runs the Chat scene for two users, one in this process and one in a child process. It checks the
 * connection state, the message area and the list of connected names on both sides. It also checks
 * what happens when a user leaves, the change of alignment at the twentieth message, and the
 * switch to the Termometro scene.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChatTest
{
    [Fact]
    public void DosUsuariosSeConectanYSeEnvianMensajes()
    {
        // Typing a player name and waiting one second is all the test does to connect; afterwards
        // the join button and name field are expected gone.
        Juego.Cargar("Chat", "type playerName Ana", "wait 1");
        Assert.Equal("Conectado", Juego.Texto("connectionState"));
        Assert.Equal("Ana", Juego.Texto("Name"));
        Assert.Null(GameObject.Find("joinBT"));
        Assert.Null(GameObject.Find("playerName"));

        var luis = new Jugador("Chat", "type playerName Luis", "wait 3", "show");
        // Runs frames here until the child prints OnSubscribed, failing after 30 s with the
        // child's output as the message.
        luis.Esperar("OnSubscribed");
        // "adios" is expected only once, although it is followed both by the Return key and by a
        // click on sendMsg.
        Juego.Comandos("wait 0.3", "type messageInput hola", "click sendMsg", "type messageInput adios", "key Return", "click sendMsg", "wait 1");
        Assert.Equal("", Juego.Objeto<InputField>("messageInput").text);
        Assert.Equal("Ana : Entro a la sala\nLuis : Entro a la sala\nAna : hola\nAna : adios\n", Juego.Texto("msgArea"));
        Assert.Equal("Ana\nLuis\n", Juego.Texto("panelConectados"));
        var salida = luis.Terminar();
        // Luis's own side starts with his own entry line and lists himself first among the
        // connected names.
        Assert.Contains("msgArea (0, 0, 0) \"Luis : Entro a la sala\\nAna : hola\\nAna : adios\\n\"", salida);
        Assert.Contains("panelConectados (0, 0, 0) \"Luis\\nAna\\n\"", salida);
    }

    [Fact]
    public void QuienSaleQuedaOfflineYDesdeElMensaje20ElChatSeAlineaAbajo()
    {
        // With an empty ChatAppID the load is expected to leave no chat client and an empty state;
        // the setting is static, so it is restored right after for the next load.
        PhotonNetwork.PhotonServerSettings.ChatAppID = "";
        Juego.Cargar("Chat", "type playerName Ana", "wait 0.3");
        PhotonNetwork.PhotonServerSettings.ChatAppID = "termometro-chat";
        Assert.Null(Juego.Objeto<PhotonChatScript>("Chat").chatClient);
        Assert.Equal("", Juego.Texto("connectionState"));

        Juego.Cargar("Chat", "type playerName Ana", "wait 1");
        // Reads the private friends list by reflection and keeps that list object, which is
        // checked again after Luis joins and after he leaves.
        var amigos = (List<string>)typeof(PhotonChatScript).GetField("friends", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Juego.Objeto<PhotonChatScript>("Chat"));
        var luis = new Jugador("Chat", "type playerName Luis", "wait 1");
        luis.Esperar("OnSubscribed");
        Juego.Comandos("wait 0.3");
        Assert.Contains("Luis", amigos);
        luis.Terminar();
        Juego.Comandos("wait 0.3");
        Assert.DoesNotContain("Luis", amigos);

        // Sends messages 3 through 19, seventeen of them, after which the area still expects
        // UpperLeft; sending 20 must turn both the text and the vlg group to LowerLeft.
        for (int mensaje = 3; mensaje < 20; mensaje++) Juego.Comandos("type messageInput " + mensaje, "click sendMsg", "wait 0.05");
        Juego.Comandos("wait 0.3");
        Assert.Equal(TextAnchor.UpperLeft, Juego.Objeto<Text>("msgArea").alignment);
        Juego.Comandos("type messageInput 20", "click sendMsg", "wait 0.3");
        Assert.Equal(TextAnchor.LowerLeft, Juego.Objeto<Text>("msgArea").alignment);
        Assert.Equal(TextAnchor.LowerLeft, Juego.Objeto<VerticalLayoutGroup>("vlg").childAlignment);

        // The reference is taken before the scene change, so the check after the click reads the
        // Chat scene's object.
        var estado = Juego.Objeto<Text>("connectionState");
        Juego.Comandos("click loadTermometro");
        Assert.Equal("Desconectado", estado.text);
        Assert.NotNull(GameObject.Find("Nombre1"));
    }
}
