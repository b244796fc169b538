using UnityEngine;
using UnityEngine.UI;

public class DatosPetalos : MonoBehaviour {
    public InputField NombreP;
    public Text meQuiereP;

    public static string NombrePetalos;
    public static string ResultadoFinal;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        NombrePetalos = NombreP.text;
        ResultadoFinal = meQuiereP.text;
	}

}
