/*
 * Runs a Photon Chat client for one public room. Start opens the touch keyboard, checks that a
 * chat AppId is configured and calls Conectarse, which creates a ChatClient with this object as
 * listener and the typed name as user id. Update must call Service every frame for the listener
 * callbacks to fire. OnConnected subscribes to two channels, and OnSubscribed posts a join notice,
 * starts the friends list and hides the join controls. Each incoming batch in OnGetMessages
 * refreshes the connected-users panel, appends the lines and counts toward a layout switch; the
 * Return key or sendMsg publishes, and loadTermometro disconnects and changes scene.
 */
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using UnityEngine.SceneManagement;


public class PhotonChatScript : MonoBehaviour, IChatClientListener {

public ChatClient chatClient;
public InputField playerName;
public Text connectionState;
string worldChat;
public InputField messageInput;
public Text msgArea;
public Text Name;
/// <summary>
/// Messages are published to this channel, but updateUsersStatus looks the channel up by the
/// literal "esteCanal", so the panel only tracks this field while it keeps that value.
/// </summary>
public string channelName = "esteCanal";
/// <summary>
/// Null until OnSubscribed creates it; OnStatusUpdate and updateUsersStatus both use it.
/// </summary>
List<string> friends;
public GameObject joinBT;
public string otherChannel = "C";
public VerticalLayoutGroup vlg;
/// <summary>
/// Counts calls to checkText, one per received batch, not actual text lines.
/// </summary>
int cambiosDeLinea;
TouchScreenKeyboard keyboard;
string text;
ChatChannel ch;
string conectadosTXT;
public Text panelConectados;

    void Start () {
        // Opens the on-screen keyboard as soon as the scene starts.
        keyboard = TouchScreenKeyboard.Open (text, TouchScreenKeyboardType.Default);
        cambiosDeLinea = 0;
        vlg.childAlignment = TextAnchor.UpperLeft;
        // Keeps the app running in the background so the chat connection is still serviced when it
        // loses focus.
        Application.runInBackground = true;

        // Without a chat AppId the method returns before Conectarse, chatClient stays null and
        // Update does nothing.
        if (string.IsNullOrEmpty(PhotonNetwork.PhotonServerSettings.ChatAppID)) {
            Debug.Log("No hay chat ID");
            return;
        }

        Debug.Log(PhotonNetwork.PhotonServerSettings.ChatAppID);

        connectionState.text = "En espera";
        worldChat = "Hola Mundo";

        Conectarse ();
 
    }
    void Update () {//Chequea a cada cuadro
    if (this.chatClient != null) {

      // Service sends queued outgoing operations and dispatches incoming events; without it none
      // of the callbacks below run.
      this.chatClient.Service();

      // The Return key does the same as the sendMsg button.
      if (Input.GetKeyDown (KeyCode.Return)) {      
        if (messageInput.text != string.Empty) {         
                       
          chatClient.PublishMessage(channelName, messageInput.text, false);
          messageInput.text = string.Empty;
          Debug.Log( playerName.text +" Envio este mensaje: "+ messageInput.text);
        }
 
      }
    }
  }
		
     //Método para conectarse al chat Photon
	public void Conectarse(){		
 AuthenticationValues authValues = new AuthenticationValues();
 // The typed name becomes the user id, which other clients see as the sender of each message.
 authValues.UserId = playerName.text;
 authValues.AuthType = CustomAuthenticationType.None;
  Debug.Log("tratando de conectarse");
    // Passing this makes this component receive the IChatClientListener callbacks.
    this.chatClient = new ChatClient(this, ConnectionProtocol.Udp);
    this.chatClient.Connect(PhotonNetwork.PhotonServerSettings.ChatAppID, "v1", authValues);
    this.chatClient.ChatRegion = "US";
        Debug.Log("Subscribed to a new channel!");
       connectionState.text = "conectando";
	}
    
  public void OnConnected()
  {
        Debug.Log("OnConnected");
        Debug.Log ("Usted esta ahora conectado");
        connectionState.text = "Conectado";
        Name.text = playerName.text;
        // Both channels are subscribed, but messages are only published to channelName.
        this.chatClient.Subscribe(new string[] { channelName, otherChannel });
        this.chatClient.SetOnlineStatus(ChatUserStatus.Online);
  }

  public void sendMsg(){
    if (messageInput.text != string.Empty) {         
                       
          chatClient.PublishMessage(channelName, messageInput.text, false);
          messageInput.text = string.Empty;
          Debug.Log( playerName.text +" Envio este mensaje: "+ messageInput.text);
        }
  }

  public void OnDisconnected()
  {
      connectionState.text = "Desconectado";
  }
  public void OnGetMessages(string channelName, string[] senders, object[] messages)
  {
        updateUsersStatus();
        string msgs = string.Empty;
        // senders and messages are parallel arrays read by the same index; for example, senders
        // ["p1"] and messages ["hola"] give "p1 : hola\n".
        for(int index = 0; index < messages.Length; index++)
        {
            msgs = msgs + senders[index] + " : " + messages[index] + "\n";
        }
            msgArea.text  += msgs;
            checkText();//checar si ya llegó al limite del scroll
        Debug.Log("Recibio mensaje: "+ msgs);
  }

  public void OnPrivateMessage(string sender, object message, string channelName)
  {
        Console.WriteLine("OnPrivateMessage: {0} ({1}) > {2}", channelName, sender, message);
        Debug.Log("OnPrivateMessage: {0} ({1}) > {2} " + channelName+","+sender+","+message);
  }
  public void OnSubscribed(string[] channels, bool[] results)
  {
        Debug.Log("OnSubscribed");
        connectionState.text = "Conectado";
        // Runs on every OnSubscribed call, so a join notice is posted each time it fires.
        this.chatClient.PublishMessage(channelName, "Entro a la sala", false);
        // Subscribe users as Friends for Status update.
        friends = new List<string>() {playerName.text};
        this.chatClient.AddFriends(friends.ToArray());

        // Hides the join controls; OnUnsubscribed shows them again.
        joinBT.gameObject.SetActive(false);
        playerName.gameObject.SetActive(false);
  }
  public void OnUnsubscribed(string[] channels)
  {    
      connectionState.text = "Desconectado";
      joinBT.gameObject.SetActive(true);
      playerName.gameObject.SetActive(true);
  }
  public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
  {
        Debug.Log ("OnStatusUpdated; User: " + user + ", Status: " + status + ", gotMessage: " + gotMessage + ", message: " + message);
        string msg = string.Empty;
        if (status == ChatUserStatus.Offline) {
            msg = "Abandono la sala...";
            // Removing an offline user drops them from the panel the next time updateUsersStatus
            // runs.
            friends.Remove (user);
        }

        if (status == ChatUserStatus.Invisible) {
            msg = "Invisible";             
        }
        if (status == ChatUserStatus.Away) {
            msg = "Away";                      
        }

        if (status == ChatUserStatus.DND) {
            msg = "DND";           
        }
        if (status == ChatUserStatus.LFG) {
            msg = "LFG";          
        }

        if (status == ChatUserStatus.Playing) {
            msg = "Playing";           
        }
  }
  public void DebugReturn(DebugLevel level, string message)
  {
        Debug.Log ("DebugReturn: " + message);
  }

  public void OnChatStateChange(ChatState state)
  {
        Debug.Log("Status change for: {0} to: {1}, "+playerName.text +", "+ state.ToString());
  }
  void OnApplicationQuit()
  {
        if (this.chatClient != null)
        {
           // Closes the chat connection when the app quits.
           this.chatClient.Disconnect();
        }
  }

  //cuando estamos en OnGetMessages
  public void checkText(){
        cambiosDeLinea++;
        Debug.Log("cambiosDeLinea: "+ cambiosDeLinea);
        // From the 20th batch on, the layout and text anchor move to the bottom so the newest
        // lines stay visible; nothing sets them back to the top.
        if(cambiosDeLinea >= 20){

           
           vlg.childAlignment = TextAnchor.LowerLeft;
            
            msgArea.alignment = TextAnchor.LowerLeft;
        }
  }

  //boton para salir de la sala de chat
  public void loadTermometro(){
      if (this.chatClient != null)
        {
           this.chatClient.Disconnect();
        }
      // The client is disconnected first; Single mode unloads the current scene when the new one
      // loads.
      SceneManager.LoadScene("TermometroUI",LoadSceneMode.Single);
  }

  public void updateUsersStatus(){
        Debug.Log("Updating users status panel");
        // PublicChannels is a dictionary, so this throws if the channel has not been subscribed
        // yet.
        ch = chatClient.PublicChannels["esteCanal"];
        foreach(string user in ch.Senders){
          // Adds each sender other than the local player that is not already listed; the local
          // name is already in the list from OnSubscribed.
          if(playerName.text != user && !friends.Contains(user)){
            friends.Add(user);
          }
        }
        // Registers the whole list again on each call, so status changes for all of them arrive in
        // OnStatusUpdate.
        chatClient.AddFriends(friends.ToArray());   
        conectadosTXT = string.Empty;
        foreach (var i in friends) {
         conectadosTXT += i+"\n";
        }
        // Shows one name per line, the local player included.
        panelConectados.text = conectadosTXT;
  }

}
