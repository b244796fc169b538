/*
 * Connects to Photon when the scene starts, lets a player create or join a two-player room named
 * in an input field, and keeps a chat log shared through RPCs. createRoom and joinRoom set the
 * static jugadorNum to 1 or 2 before asking to join. OnJoinedRoom then branches on whether the
 * Host field holds text: the host network-instantiates the chat label and parents it under the
 * tagged container, while the other player asks every client to do that parenting through
 * CentrarChat. invocarChat sends setChat1 so each client appends the line to contenedorChat, and
 * half a second later imprimirChat copies that log into the label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;



public class ChatNetwork : Photon.MonoBehaviour {

    /// <summary>
    /// Passed to ConnectUsingSettings as the game version, so only clients using the same value are
    /// matched together.
    /// </summary>
    public string Version = "1";
    public GameObject btHost;
    public GameObject btClient;
    public InputField Host;
    public InputField Client;
    public InputField inputChat;//el inputField declarado desde el script de chat
    public InputField inputChat2;//el inputField declarado desde el script de chat
    public GameObject MoldeOnline;
    public GameObject MoldeOnline2;


    public Text labelChat;
    public Text nombreUsuario;
    public Text input;
        
    public GameObject Temp;
    public string tempText = string.Empty;

    private bool envioChat1=false;
    private bool envioChat2=false;//Comienza en false porque el usuario 2 no entra a la sala inmediatamente, se activa cuando entra
    /// <summary>
    /// Static, so every instance sees the same value; it becomes 1 in createRoom and 2 in joinRoom,
    /// and is sent as the sender number in setChat1.
    /// </summary>
    public static int jugadorNum = 0;
    /// <summary>
    /// Full chat log; each client appends to its own copy when the setChat1 RPC reaches it.
    /// </summary>
    private string contenedorChat = string.Empty;
    private string contenedorChat1 = string.Empty;
    private string contenedorChat2 = string.Empty;

    public int contadorMuertesJugador1 = 0;
    public int contadorMuertesJugador2 = 0;
    public int turnoDeJugador = 1;


    PhotonView pv;

    /// <summary>
    /// Filled in OnJoinedRoom with the values the fields hold at that moment; strings and bools are
    /// stored as values, so later changes to the fields do not show up here.
    /// </summary>
    public Hashtable datosSync = new Hashtable();

    // Use this for initialization
    void Start()
    {
        // Uses the project's PhotonServerSettings; the room calls below need this connection to
        // have finished.
        PhotonNetwork.ConnectUsingSettings(Version);   
   }

    // Update is called once per frame
    void Update()
    {
       
       
                
    }

   void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The writing order (string, bool, string, bool, string) must match the reading order
        // below exactly, or the casts on the receiving side fail.
        if (stream.isWriting)
        {
            //Sincronización Chat solo jugador 2
            stream.ResetWriteStream();//iniciar lista de items de sincronización
            stream.SendNext(contenedorChat);//para la sincronización de ambos chats corregidos
            stream.SendNext(envioChat1);//indicador de si se envio o modifico un chat  
            stream.SendNext(contenedorChat1);
            stream.SendNext(envioChat2);//indicador de si se envio o modifico un chat
            stream.SendNext(contenedorChat2);

        }
        else
        {
           // On the receiving side the owner's values overwrite the local fields.
           contenedorChat = (string)stream.ReceiveNext();
           envioChat1 = (bool)stream.ReceiveNext();
           contenedorChat1 = (string)stream.ReceiveNext();
           envioChat2 = (bool)stream.ReceiveNext();
           contenedorChat2 = (string)stream.ReceiveNext();
        }

    }

    public void createRoom()
    {
        // Set before the empty-name check, so it stays 1 even when no room is requested.
        jugadorNum = 1;
        if (Host.text != string.Empty)
        {
           
            RoomOptions opc = new RoomOptions();
            opc.maxPlayers = 2;
            // JoinOrCreateRoom creates the room if no room with that name exists yet, so either
            // button can end up creating it.
            PhotonNetwork.JoinOrCreateRoom(Host.text, opc, TypedLobby.Default);
        }
    }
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
    void OnJoinedRoom()
    {
       // FindWithTag returns one active object with that tag, or null if there is none.
       MoldeOnline = GameObject.FindWithTag("MoldeOnline");
       Debug.Log("OnJoinedRoom");
       // The role is chosen by the Host field text, not by jugadorNum: whoever typed in the Host
       // field becomes Usuario 1.
       if (Host.text != string.Empty )
       {
            
            datosSync.Add("contenedorChat", contenedorChat);
            datosSync.Add("envioChat1",envioChat1);
            datosSync.Add("contenedorChat1", contenedorChat1);
            datosSync.Add("envioChat2",envioChat2);
            datosSync.Add("contenedorChat2", contenedorChat2);

            pv = GetComponent<PhotonView>();
            // PhotonNetwork.Instantiate loads the "labelChat" prefab by name from a Resources
            // folder and creates it on every client in the room.
            PhotonNetwork.Instantiate("labelChat",new Vector2(0f,0f), transform.rotation, 0);
            MoldeOnline = GameObject.FindWithTag("MoldeOnline");
            labelChat = GameObject.FindWithTag("labelChat").GetComponent<Text>();
            // Passing false keeps the label's local layout values, so it sits inside the UI
            // container instead of keeping its world position.
            labelChat.transform.SetParent(MoldeOnline.transform,false);
            nombreUsuario.text = "Usuario 1";
       }
       else if (Host.text == string.Empty)
       {
            datosSync.Add("contenedorChat", contenedorChat);
            datosSync.Add("envioChat1",envioChat1);
            datosSync.Add("contenedorChat1", contenedorChat1);
            datosSync.Add("envioChat2",envioChat2);
            datosSync.Add("contenedorChat2", contenedorChat2);

            pv = GetComponent<PhotonView>();
            MoldeOnline = GameObject.FindWithTag("MoldeOnline");
            
            // AllViaServer routes the call through the server to every client, the sender
            // included, so each one reparents its own label under the MoldeOnline it found when it
            // joined.
            GetComponent<PhotonView>().RPC("CentrarChat",PhotonTargets.AllViaServer);
            nombreUsuario.text = "Usuario 2";

        }
    }

   void OnGUI()
   {
     GUILayout.Label("Ping: " + PhotonNetwork.GetPing());
   }

   //Asigna el texto envíado por ambos jugadores
   [PunRPC]
   public void CentrarInput()
   {
            // Moves the tagged chat input under the second container and keeps the Text of its
            // first child.
            MoldeOnline2 = GameObject.FindWithTag("MoldeOnline2");
            Temp = GameObject.FindWithTag("inputChat");
            Temp.transform.SetParent(MoldeOnline2.transform,false);
            input = Temp.transform.GetChild(0).GetComponent<Text>();
   }

   [PunRPC]
    //Asigna la variable labelChat - Sincroniza ambos inputs Chat
    public void CentrarChat()
    {
            labelChat = GameObject.FindWithTag("labelChat").GetComponent<Text>();
            labelChat.transform.SetParent(MoldeOnline.transform,false);
    }

    //Asigna los inputs de ambos jugadores
    public void invocarChat()
    {
            pv = GetComponent<PhotonView>();
            inputChat = GameObject.FindWithTag("inputChat").GetComponent<InputField>();
            
            // The text is read here, before the field is cleared on the next line, and is sent
            // with this client's jugadorNum.
            GetComponent<PhotonView>().RPC("setChat1",PhotonTargets.AllViaServer, jugadorNum, inputChat.text);//activa setChat1,su función es darle el valor al contenedorChat
            inputChat.text = string.Empty;
             Debug.Log("invoco chat 1");
             // Gives the setChat1 RPC half a second to reach every client before imprimirChat
             // copies the log.
             StartCoroutine(imprimirDespues());
        
    }

    //Imprime el chat de ambos jugadores
    IEnumerator imprimirDespues(){
         yield return new WaitForSeconds(0.5f);
            GetComponent<PhotonView>().RPC("imprimirChat",PhotonTargets.AllViaServer);
            Debug.Log("Imprimiendo Chat");
    }


    [PunRPC]
    public void imprimirChat(){
    // Replaces the whole label text with the accumulated log, not just the newest line.
    labelChat.text = contenedorChat;
    }

    [PunRPC]
    public void setChat1(int num, string texto)
    {
        
        // Example: num 2 and texto "hola" append "jugadorNum 2: hola \n", with a space before the
        // newline.
        contenedorChat += "jugadorNum "+num+": "+texto+" \n";
        Debug.Log("setChat1 pv ismine");
        
    }



}
