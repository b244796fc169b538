/*
 * When both input fields hold text, stores the two names and a random whole percentage from 0 to
 * 100 in static fields and shows it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TermometroUIScript : MonoBehaviour {
    public InputField Nombre1;
    public InputField Nombre2;
    public Text porcentajeTxt;

    public static string nom1;
    public static string nom2;
    public static int prob;

    //boton para medir el amor entre los dos nombres
    public void medirAmor()
    {
        if (Nombre1.text != string.Empty && Nombre2.text != string.Empty)
        {
            nom1 = Nombre1.text;
            nom2 = Nombre2.text;
            prob = Random.Range(0, 101);
            porcentajeTxt.text = prob + "%";
        }
    }
}
