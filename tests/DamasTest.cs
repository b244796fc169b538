/*
 * Checks the Damas checkers scene. On the host, the room's board sits under MoldeOnline with 24
 * pieces on their starting squares. A guest in a child process sees the same pieces and, through
 * imprimirStats, reads the host's turn and death counts.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class DamasTest
{
    [Fact]
    public void ElAnfitrionCreaLaSalaConElTableroYLasPiezasEnSusCasillas()
    {
        // Clicking createRoom without typing a room name into Host is expected to leave no board
        // and to keep the host button.
        Juego.Cargar("Damas", "click createRoom", "wait 0.3");
        Assert.Null(GameObject.FindWithTag("Tablero"));
        Assert.NotNull(GameObject.Find("btHost"));

        Juego.Comandos("type Host salaH", "click createRoom", "wait 1");
        var tablero = GameObject.FindWithTag("Tablero").transform;
        Assert.Equal("MoldeOnline", tablero.parent.gameObject.name);
        // localPosition prints as "(x, y, z)" and is compared as text.
        Assert.Equal("(-18, 0, 0)", tablero.localPosition.ToString());
        var piezas = GameObject.escena.Where(g => g.name.StartsWith("Pieza")).ToList();
        Assert.Equal(24, piezas.Count);
        Assert.All(piezas, pieza => Assert.Same(tablero, pieza.transform.parent));
        // The samples cover the first and the last piece and both sides of the gap between rows:
        // piece 12 is in row 2 and piece 13 in row 5.
        foreach (var (pieza, casilla) in new[] { (1, "(0, 0, 0)"), (5, "(1, 1, 0)"), (12, "(6, 2, 0)"), (13, "(1, 5, 0)"), (24, "(7, 7, 0)") })
            Assert.Equal(casilla, GameObject.Find("Pieza (" + pieza + ")(Clone)").transform.localPosition.ToString());
        Assert.All(new[] { "Host", "Client", "btHost", "btClient" }, menu => Assert.Null(GameObject.Find(menu)));
        Assert.Equal("Turno: Jugador 1\nMuertes Jugador 1: 0\nMuertes Jugador 2: 0\nGanador: 0", Juego.Texto("listaDatosTxt"));
        Assert.Matches(@"^Ping: \d+$", GUILayout.labels[0]);
    }

    [Fact]
    public void ElInvitadoVeLasPiezasDelAnfitrionYLeeSusDatos()
    {
        Juego.Cargar("Damas", "type Host salaG", "click createRoom", "wait 1");
        // The host's fields are set directly; the guest's printed stats must then show turn 2 and
        // 3 deaths for player 2.
        var anfitrion = Juego.Objeto<NetworkScript>("Damas");
        anfitrion.turnoDeJugador = 2;
        anfitrion.contadorMuertesJugador2 = 3;
        var salida = new Jugador("Damas", "type Client salaG", "click joinRoom", "wait 2.5", "click imprimirStats", "show").Terminar();
        Assert.Contains("Tablero(Clone) en MoldeOnline (-18, 0, 0)", salida);
        Assert.Contains("Pieza (13)(Clone) en Tablero(Clone) (1, 5, 0)", salida);
        // Both sides count 24 pieces, so the guest joining adds no pieces to the host's scene.
        Assert.Equal(24, Regex.Matches(salida, @"Pieza \(\d+\)\(Clone\) en Tablero").Count);
        Assert.Equal(24, GameObject.escena.Count(g => g.name.StartsWith("Pieza")));
        Assert.DoesNotContain("btClient", salida);
        Assert.Contains("\"Turno: Jugador 2\\nMuertes Jugador 1: 0\\nMuertes Jugador 2: 3\\nGanador: 0\"", salida);
    }
}
