using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PantallasTest
{
    /// <summary>
    /// The common end of both shared texts, including the closing quote of the sheet's format.
    /// </summary>
    const string Descarga = " Descarga aqui y Prueba tu compatibilidad en el amor :https://play.google.com/store/apps/details?id=com.termo.am&hl=es\"";

    [Fact]
    public void PetalosComparteElResultadoYAbreLaTiendaUnSegundoDespues()
    {
        // lastURL is static, so it is cleared to keep earlier tests from affecting the checks
        // below.
        Application.lastURL = null;
        Juego.Cargar("Petalos", "type NombreP Ana", "type meQuiereP Me quiere", "click OnAndroidTextSharingClick", "click RateUs");
        Assert.Equal("Compartir (Comparte Via): asunto \"Termometro\", texto \"He realizado los petalos del amor y he descubierto que Me quiere " + Descarga, AndroidJavaObject.sharedSheet);
        // Right after RateUs no URL is open yet; it appears only after the 1.1 s wait.
        Assert.Null(Application.lastURL);
        Juego.Comandos("wait 1.1");
        Assert.Equal("market://details?id=com.briledex.app", Application.lastURL);
    }

    [Fact]
    public void TermometroMideSoloConDosNombresYComparteLaLectura()
    {
        Application.lastURL = null;
        Juego.Cargar("TermometroUI", "type Nombre1 Ana", "click medirAmor");
        // With only Nombre1 typed, measuring is expected to leave the percentage empty.
        Assert.Equal("", Juego.Texto("porcentajeTxt"));
        Juego.Comandos("type Nombre2 Luis", "click medirAmor", "click OnAndroidTextSharingClick", "click RateUs", "wait 1.1");
        // prob is static and read after the run, then used to build the expected percentage and
        // shared text.
        Assert.InRange(TermometroUIScript.prob, 0, 100);
        Assert.Equal(TermometroUIScript.prob + "%", Juego.Texto("porcentajeTxt"));
        Assert.Equal("Compartir (Comparte Via): asunto \"Termometro\", texto \"He realizado el termometro del amor y he descubierto que YO: Ana soy compatible con Luis En un "
            + TermometroUIScript.prob + "%" + Descarga, AndroidJavaObject.sharedSheet);
        Assert.Equal("market://details?id=com.briledex.app", Application.lastURL);
    }
}
