/*
 * Connects to Photon at start, lets a player join or create a two-player room named in one of two
 * input fields, and on joining builds a shared 8x8 board with 24 pieces through RPCs. The player
 * whose Host field has text creates the board and the pieces over the network. The other player
 * only looks up that board and places the pieces that already exist. Turn, capture counters,
 * winner, stats text and move flags pass between clients through OnPhotonSerializeView, and
 * imprimirStats turns them into the on-screen text.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class NetworkScript : Photon.MonoBehaviour
{
   
    public bool encendido = true;
    public string Version = "1";
    public InputField Host;
    public InputField Client;
    public GameObject btHost;
    public GameObject btClient;
    string data = "0,0";
    string dataTemp = "0,0";
    string dataTemp1 = "0,0";
    public int turnoDeJugador = 1;
    public string alias = string.Empty;
    public GameObject cuadrado;
    public GameObject MoldeOnline;
    public GameObject Pieza;
    public GameObject posicionActual;
    GameObject Corona;
    public GameObject Temporal;
    public Text estadoCuadro;
    public bool terminoConexion = false;
    public float tempX;
    public float tempY;
    public float tempX0;
    public float tempY0;
    public bool comioPieza  =false;
    public bool reversionTurno =false;
    public bool cuadroMasAlla = false;

    public bool caso1 = false;
    public bool caso2 = false;
    public bool caso3 = false;
    public bool caso4 = false;
    public bool caso5 = false;
    public bool caso6 = false;
    public bool caso7 = false;
    public bool caso8 = false;
    

    public int contadorMuertesJugador1=0;
    public int contadorMuertesJugador2=0;

    public Hashtable datosSync = new Hashtable();
    
    PhotonView pv;

    bool movConsecutivo = false;

    /// <summary>
    /// Index i holds the PhotonView of "Pieza (i+1)(Clone)"; an entry stays null if that piece was
    /// not in the scene when posicionarPiezasIniciales ran.
    /// </summary>
    PhotonView[] pvs = new PhotonView[24];//arreglo de las piezas

    /// <summary>
    /// Filled by posicionarPiezasIniciales as "x,y" text: index 0 is "0,0", index 12 is "1,5" and
    /// index 23 is "7,7".
    /// </summary>
    string[] posicionesIniciales = new string[24];//arreglo que guarda las posiciones iniciales dentro del juego

    /// <summary>
    /// Static, so every instance and other scripts read the same value: 1 on the side that hosts, 2
    /// on the side that joins.
    /// </summary>
    public static int jugadorNum = 0;

    public int jugadorGanador = 0;

    public Text listaDatosTxt;

    public string stats;

    // Use this for initialization
    void Start()
    {
            // Photon only matches clients that pass the same version string, so builds that use
            // different values never meet in a room.
            PhotonNetwork.ConnectUsingSettings(Version);   
        
    }

    // Update is called once per frame
    void Update()
    {
       
       
                
    }

   /// <summary>
   /// The owner writes 18 values and the other client reads them back in exactly the same order and
   /// with the same types. Adding, removing or reordering a field on one side only breaks every
   /// read after it.
   /// </summary>
   void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            //Sincronización Key solo jugador 2
            stream.SendNext(data);

            stream.SendNext(turnoDeJugador);

            stream.SendNext(contadorMuertesJugador1);
            stream.SendNext(contadorMuertesJugador2);

            stream.SendNext(jugadorGanador);

            stream.SendNext(stats);
            stream.SendNext(comioPieza);//sincroniza si se comió pieza, para no actualizar contador con pieza que siempre vuelve a estar ahí.
            stream.SendNext(movConsecutivo);
            stream.SendNext(dataTemp1);
            //sync casos, para que el otro chic sepa cuales casos no puede repetir
            stream.SendNext(caso1);
            stream.SendNext(caso2);
            stream.SendNext(caso3);
            stream.SendNext(caso4);
            stream.SendNext(caso5);
            stream.SendNext(caso6);
            stream.SendNext(caso7);
            stream.SendNext(caso8);

            stream.SendNext(cuadroMasAlla);

        }
        else
        {
           // Each cast must match the type written on the sending side; a mismatch throws an
           // InvalidCastException.
           data = (string)stream.ReceiveNext();

            turnoDeJugador = (int)stream.ReceiveNext();

            contadorMuertesJugador1 = (int)stream.ReceiveNext(); 
            contadorMuertesJugador2 = (int)stream.ReceiveNext();
            jugadorGanador = (int)stream.ReceiveNext();

            stats = (string)stream.ReceiveNext();
            comioPieza = (bool)stream.ReceiveNext();

            movConsecutivo = (bool)stream.ReceiveNext();
            dataTemp1 = (string)stream.ReceiveNext();
           //recibir valores de casos para que el otro chic sepa cuales casos no puede repetir
            caso1 = (bool)stream.ReceiveNext();
            caso2 = (bool)stream.ReceiveNext();
            caso3 = (bool)stream.ReceiveNext();
            caso4 = (bool)stream.ReceiveNext();
            caso5 = (bool)stream.ReceiveNext();
            caso6 = (bool)stream.ReceiveNext();
            caso7 = (bool)stream.ReceiveNext();
            caso8 = (bool)stream.ReceiveNext();

            cuadroMasAlla = (bool)stream.ReceiveNext();
        }

    }
    public void createRoom()
    {
        jugadorNum = 1;
        // An empty room name makes the click do nothing except set jugadorNum to 1.
        if (Host.text != string.Empty)
        {
           
            RoomOptions opc = new RoomOptions();
            opc.maxPlayers = 2;
            PhotonNetwork.JoinOrCreateRoom(Host.text, opc, TypedLobby.Default);
        }
    }
    /// <summary>
    /// Uses the same JoinOrCreateRoom call as createRoom, so joining a name that no room has yet
    /// creates that room.
    /// </summary>
    public void joinRoom()
    {
        jugadorNum = 2;
        if (Client.text != string.Empty)
        {
            RoomOptions opc = new RoomOptions();
            opc.maxPlayers = 2;
            PhotonNetwork.JoinOrCreateRoom(Client.text, opc, TypedLobby.Default);
        }
    }
    /// <summary>
    /// The role is chosen again here from whether the Host field is empty, so it overrides the
    /// jugadorNum that createRoom or joinRoom set.
    /// </summary>
    void OnJoinedRoom()
    {
       // The scene needs an object tagged MoldeOnline; the board is parented under it in both
       // branches.
       MoldeOnline = GameObject.FindWithTag("MoldeOnline");
       Debug.Log("OnJoinedRoom");
        if (Host.text == string.Empty )
       {
            jugadorNum = 2;
            encendido = true;
            // Ints and bools are boxed when they are added, so the table keeps the values as they
            // were at join time and later field changes do not update it.
            datosSync.Add("data",data);
            datosSync.Add("turnoDeJugador",turnoDeJugador);
            datosSync.Add("contadorMuertesJugador1",contadorMuertesJugador1);
            datosSync.Add("contadorMuertesJugador2",contadorMuertesJugador2);
            datosSync.Add("jugadorGanador",jugadorGanador);
            datosSync.Add("stats", stats);
            datosSync.Add("comioPieza", comioPieza);
            datosSync.Add("movConsecutivo",movConsecutivo);
            datosSync.Add("dataTemp1", dataTemp1);
            datosSync.Add("caso1", caso1);
            datosSync.Add("caso2", caso2);
            datosSync.Add("caso3", caso3);
            datosSync.Add("caso4", caso4);
            datosSync.Add("caso5", caso5);
            datosSync.Add("caso6", caso6);
            datosSync.Add("caso7", caso7);
            datosSync.Add("caso8", caso8);
            datosSync.Add("cuadroMasAlla", cuadroMasAlla);
            pv = GetComponent<PhotonView>();
            // The guest does not create a board; this finds the one the host instantiated, so it
            // depends on that board already being in the scene.
            cuadrado = GameObject.FindWithTag("Tablero");
            // AllViaServer is not buffered, so only players already in the room run this call.
            GetComponent<PhotonView>().RPC("CentrarCuboOnline",PhotonTargets.AllViaServer);
           
            // Buffered RPCs are replayed to players who join later, so a late joiner still gets
            // its pieces placed.
            GetComponent<PhotonView>().RPC("posicionarPiezasIniciales", PhotonTargets.AllBufferedViaServer);
            terminoConexion = true;
            

            btClient.gameObject.SetActive(false);
            btHost.gameObject.SetActive(false);
            Client.gameObject.SetActive(false);
            Host.gameObject.SetActive(false);
            GetComponent<PhotonView>().RPC("imprimirStats",PhotonTargets.AllBufferedViaServer);
       }
        else if (Host.text != string.Empty)
        {
             jugadorNum = 1;
             encendido = true;
             datosSync.Add("data",data);
             datosSync.Add("turnoDeJugador",turnoDeJugador);
             datosSync.Add("contadorMuertesJugador1",contadorMuertesJugador1);
             datosSync.Add("contadorMuertesJugador2",contadorMuertesJugador2);
             datosSync.Add("jugadorGanador",jugadorGanador);
             datosSync.Add("stats", stats);
             datosSync.Add("comioPieza", comioPieza);
             datosSync.Add("movConsecutivo",movConsecutivo);
             datosSync.Add("dataTemp1", dataTemp1);
             datosSync.Add("caso1", caso1);
             datosSync.Add("caso2", caso2);
             datosSync.Add("caso3", caso3);
             datosSync.Add("caso4", caso4);
             datosSync.Add("caso5", caso5);
             datosSync.Add("caso6", caso6);
             datosSync.Add("caso7", caso7);
             datosSync.Add("caso8", caso8);
             datosSync.Add("cuadroMasAlla", cuadroMasAlla);
            
            // The "Tablero" prefab is loaded by name and created at (-18, 0) for every client in
            // the room.
            PhotonNetwork.Instantiate("Tablero",new Vector2(-18,0), transform.rotation, 0);
            cuadrado = GameObject.FindWithTag("Tablero");
            // With worldPositionStays false the board keeps its local position and takes it
            // relative to the mold rather than keeping its world spot.
            cuadrado.transform.SetParent(MoldeOnline.transform,false);
            pv = GetComponent<PhotonView>();
            GetComponent<PhotonView>().RPC("CentrarCuboOnline",PhotonTargets.AllViaServer);
            // Must be sent before posicionarPiezasIniciales, because that method finds the pieces
            // by their clone names.
            GetComponent<PhotonView>().RPC("instanciarPiezasIniciales", PhotonTargets.AllBufferedViaServer);
            GetComponent<PhotonView>().RPC("posicionarPiezasIniciales", PhotonTargets.AllBufferedViaServer);
            terminoConexion = true;

            btClient.gameObject.SetActive(false);
            btHost.gameObject.SetActive(false);
            Client.gameObject.SetActive(false);
            Host.gameObject.SetActive(false);

            GetComponent<PhotonView>().RPC("imprimirStats",PhotonTargets.AllBufferedViaServer);
        }
    }

   void OnGUI()
   {
     // GetPing gives the round-trip time to the Photon server in milliseconds, redrawn on every
     // GUI event.
     GUILayout.Label("Ping: " + PhotonNetwork.GetPing());
   }

    [PunRPC]
    public void instanciarPiezasIniciales()
    {
        // Loads prefabs "Pieza (1)" to "Pieza (24)" by name. All of them start at the origin, and
        // posicionarPiezasIniciales moves them later.
        for (int i = 0; i < 24; i++)
        {
            // Only the hosting side creates pieces, so when this buffered call is replayed on the
            // guest it only logs and adds no duplicates.
            if(jugadorNum == 1){
                PhotonNetwork.Instantiate("Pieza ("+ (i+1) +")", new Vector2(0,0), transform.rotation, 0);
            }
            
            Debug.Log("Instancio pieza numero: "+ (i+1));
        }
    }

    [PunRPC]
    public void CentrarCuboOnline()
    {
        cuadrado = GameObject.FindWithTag("Tablero");
        cuadrado.transform.SetParent(MoldeOnline.transform,false);
    }

    [PunRPC]
    //coloca cada pieza en su casilla inicial: jugador 1 en las filas 0 a 2, jugador 2 en las filas 5 a 7
    public void posicionarPiezasIniciales()
    {
        int i = 0;
        // Trace: row 0 fills x 0,2,4,6 (i 0 to 3), row 1 fills x 1,3,5,7 (i 4 to 7), row 2 fills i
        // 8 to 11, rows 3 and 4 add nothing, and rows 5 to 7 fill i 12 to 23, 24 squares in all.
        for (int y = 0; y < 8; y++)
        {
            // Starting at y % 2 keeps pieces on alternating squares. The row test sits in the loop
            // condition, so rows 3 and 4 end the loop before any square is added.
            for (int x = (y % 2); x < 8 && (y < 3 || y > 4); x += 2)
            {
                posicionesIniciales[i] = x + "," + y;
                // Instantiated objects get "(Clone)" appended to the prefab name, so the lookup
                // must include it.
                GameObject pieza = GameObject.Find("Pieza (" + (i + 1) + ")(Clone)");
                if (pieza != null)//la pieza que aún no llegó se pasa por alto
                {
                    pvs[i] = pieza.GetComponent<PhotonView>();
                    pieza.transform.SetParent(cuadrado.transform, false);
                    pieza.transform.localPosition = new Vector2(x, y);
                }
                // i advances even when a piece is missing, so index i always matches piece number
                // i+1 and its square.
                i++;
            }
        }
    }

    [PunRPC]
    public void imprimirStats()
    {
        // Each client builds the text from its own current field values, so the result depends on
        // how far synchronization has gone on that client.
        stats = "Turno: Jugador " + turnoDeJugador + "\nMuertes Jugador 1: " + contadorMuertesJugador1 + "\nMuertes Jugador 2: " + contadorMuertesJugador2 + "\nGanador: " + jugadorGanador;
        listaDatosTxt.text = stats;
    }
}
