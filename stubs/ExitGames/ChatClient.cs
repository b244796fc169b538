// Stand-in for the Photon Chat client: a ChatClient on the Photon server stand-in (PhotonServer.cs);
// what arrives reaches the listener only from Service(). Not Photon's code: only what the game calls.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol { Udp }
    public enum DebugLevel { ALL }
}

namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState { ConnectedToFrontEnd, Disconnected }
    public enum CustomAuthenticationType { None }

    public static class ChatUserStatus
    {
        public const int Offline = 0, Invisible = 1, Online = 2, Away = 3, DND = 4, LFG = 5, Playing = 6;
    }

    public class AuthenticationValues
    {
        public string UserId;
        public CustomAuthenticationType AuthType;
    }

    public class ChatChannel
    {
        public readonly List<string> Senders = new List<string>();
        public readonly List<object> Messages = new List<object>();
    }

    public interface IChatClientListener
    {
        void OnChatStateChange(ChatState state);
        void OnConnected();
        void OnDisconnected();
        void OnSubscribed(string[] channels, bool[] results);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    public class ChatClient
    {
        readonly IChatClientListener listener;
        Conexion conexion;
        public string ChatRegion;
        public readonly Dictionary<string, ChatChannel> PublicChannels = new Dictionary<string, ChatChannel>();

        public ChatClient(IChatClientListener listener, ConnectionProtocol protocol) { this.listener = listener; }

        /// <summary>
        /// appId, appVersion and AuthType are ignored here, while Photon sends them to its server
        /// to authenticate.
        /// </summary>
        public void Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            conexion = new Conexion();
            conexion.Enviar(new JsonObject { ["op"] = "login", ["user"] = authValues.UserId });
        }

        public void Subscribe(string[] channels) => conexion.Enviar(new JsonObject { ["op"] = "sub", ["channels"] = JsonSerializer.SerializeToNode(channels) });
        /// <summary>
        /// Sends message.ToString(), so any non-string message arrives as text; Photon serializes
        /// the object itself.
        /// </summary>
        public void PublishMessage(string channelName, object message, bool forwardAsWebhook) =>
            conexion.Enviar(new JsonObject { ["op"] = "pub", ["channel"] = channelName, ["msg"] = message.ToString() });
        public void SetOnlineStatus(int status) => conexion.Enviar(new JsonObject { ["op"] = "status", ["status"] = status });
        public void AddFriends(string[] friends) => conexion.Enviar(new JsonObject { ["op"] = "friends", ["users"] = JsonSerializer.SerializeToNode(friends) });

        public void Disconnect()
        {
            conexion.Cerrar();
            // Calls the listener right away, while Photon delivers these callbacks from Service.
            listener.OnChatStateChange(ChatState.Disconnected);
            listener.OnDisconnected();
        }

        public void Service()
        {
            while (conexion.llegadas.TryDequeue(out var m))
            {
                switch ((string)m["op"])
                {
                    case "login":
                        listener.OnChatStateChange(ChatState.ConnectedToFrontEnd);
                        listener.OnConnected();
                        break;
                    case "sub":
                        var canales = m["channels"].Deserialize<string[]>();
                        foreach (var canal in canales) PublicChannels[canal] = new ChatChannel();
                        listener.OnSubscribed(canales, canales.Select(canal => true).ToArray());
                        break;
                    case "pub":
                        string nombre = (string)m["channel"], remitente = (string)m["sender"], mensaje = (string)m["msg"];
                        PublicChannels[nombre].Senders.Add(remitente);
                        PublicChannels[nombre].Messages.Add(mensaje);
                        listener.OnGetMessages(nombre, new[] { remitente }, new object[] { mensaje });
                        break;
                    // gotMessage is always false and the message null, while Photon passes a
                    // status message when one was set.
                    case "status": listener.OnStatusUpdate((string)m["user"], (int)m["status"], false, null); break;
                }
            }
        }
    }
}
