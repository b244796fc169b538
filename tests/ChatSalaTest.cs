/*
 * Drives the ChatSala scene in this process, and in the second test also a guest in a child
 * process, issuing typed names, clicks and waits. Each test then checks, through object names,
 * parents and texts, where the room chat was placed and what it shows.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChatSalaTest
{
    [Fact]
    public void ElAnfitrionCreaLaSalaYEnviaMensajes()
    {
        // Clicking createRoom without typing a room name into Host is expected to leave no chat
        // label in the scene.
        Juego.Cargar("ChatSala", "click createRoom", "wait 0.3");
        Assert.Null(GameObject.FindWithTag("labelChat"));

        Juego.Comandos("type Host salaC", "click createRoom", "wait 0.5", "type inputChat hola", "click invocarChat", "wait 0.2");
        // The label is an instantiated copy, so it is found under its name with "(Clone)"
        // appended.
        var label = Juego.Objeto<Text>("labelChat(Clone)");
        Assert.Equal("MoldeOnline", label.transform.parent.gameObject.name);
        Assert.Equal("Usuario 1", Juego.Texto("nombreUsuario"));
        Assert.Equal("", Juego.Objeto<InputField>("inputChat").text);
        // 0.2 s after sending, the label is still empty; both lines appear only after the later
        // waits, each ending in a space and a newline.
        Assert.Equal("", label.text);
        Juego.Comandos("wait 0.5", "type inputChat que tal", "click invocarChat", "wait 0.8");
        Assert.Equal("jugadorNum 1: hola \njugadorNum 1: que tal \n", label.text);

        var chat = Juego.Objeto<ChatNetwork>("ChatSala");
        // The test calls the RPC itself, and the 0.3 s wait gives it time to travel through the
        // server and come back before the new parent is checked.
        chat.GetComponent<PhotonView>().RPC("CentrarInput", PhotonTargets.AllViaServer);
        Juego.Comandos("wait 0.3");
        Assert.Equal("MoldeOnline2", GameObject.Find("inputChat").transform.parent.gameObject.name);
        Assert.Same(Juego.Objeto<Text>("Text"), chat.input);
        Assert.Matches(@"^Ping: \d+$", GUILayout.labels[0]);
    }

    [Fact]
    public void ElInvitadoRecibeElChatDelAnfitrion()
    {
        Juego.Cargar("ChatSala", "type Host salaI", "click createRoom", "wait 0.5", "type inputChat hola", "click invocarChat", "wait 0.8");
        // All the guest's commands are written to the child's input at once, and its waits run
        // there; "show" prints its scene before Terminar closes the input.
        var invitado = new Jugador("ChatSala", "type Client salaI", "click joinRoom", "wait 2", "type inputChat que tal", "click invocarChat", "wait 1.5", "show");
        var salida = invitado.Terminar();
        Assert.Equal("jugadorNum 1: hola \njugadorNum 2: que tal \n", Juego.Texto("labelChat(Clone)"));
        // "show" writes each object as name, " en " and parent, then position and quoted text with
        // newlines as \n, hence the doubled backslashes here.
        Assert.Contains("labelChat(Clone) en MoldeOnline (0, 0, 0) \"jugadorNum 1: hola \\njugadorNum 2: que tal \\n\"", salida);
        // nombreUsuario has no parent, so its line has no " en " part.
        Assert.Contains("nombreUsuario (0, 0, 0) \"Usuario 2\"", salida);
    }
}
