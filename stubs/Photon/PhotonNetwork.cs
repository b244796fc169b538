// Stand-in for the Photon Unity Networking client: rooms, instantiation, RPCs and view serialization,
// through the Photon server stand-in (PhotonServer.cs). Not Photon's code: only what the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public class ServerSettings
{
    public string ServerAddress { get; set; }
    public int ServerPort { get; set; }
    public string ChatAppID { get; set; }
}

public class RoomOptions { public int maxPlayers; }

public class TypedLobby { public static readonly TypedLobby Default = new TypedLobby(); }

public enum PhotonTargets { AllViaServer, AllBufferedViaServer }

public class PunRPC : Attribute { }

/// <summary>
/// Carries nothing here; in Photon it holds the sender, the view and a timestamp.
/// </summary>
public struct PhotonMessageInfo { }

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour { }
}

public static class PhotonNetwork
{
    const string archivo = "PhotonServerSettings.json";//el del directorio actual, si lo hay; si no, el del programa
    public static ServerSettings PhotonServerSettings = JsonSerializer.Deserialize<ServerSettings>(
        File.ReadAllText(File.Exists(archivo) ? archivo : Path.Combine(AppContext.BaseDirectory, archivo)));
    public static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();//como la carpeta Resources
    public static bool isMasterClient;
    internal static int actor;
    static int vistas;
    static Conexion conexion;
    static DateTime serializado;

    /// <summary>
    /// The game version is ignored here, while Photon uses it to keep clients of different versions
    /// apart.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        conexion = new Conexion();
        actor = 0;
        new GameObject("PhotonMono") { hideFlags = HideFlags.HideInHierarchy }.AddComponent<PhotonHandler>();
        return true;
    }

    /// <summary>
    /// Room options and lobby are ignored here, unlike Photon, which applies options such as
    /// maxPlayers.
    /// </summary>
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        conexion.Enviar(new JsonObject { ["op"] = "join", ["room"] = roomName });
        return true;
    }

    /// <summary>
    /// Only x and y of the position are sent; rotation and group are ignored, unlike Photon, which
    /// places the object with its full position and rotation.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        var ev = new JsonObject { ["tipo"] = "inst", ["prefab"] = prefabName, ["x"] = position.x, ["y"] = position.y, ["vista"] = actor * 1000 + ++vistas, ["dueno"] = actor };
        Enviar(ev, false, true);
        return Construir(ev);
    }

    public static int GetPing() => conexion == null ? 0 : conexion.ping;

    static GameObject Construir(JsonNode ev)
    {
        var go = prefabs[(string)ev["prefab"]]();
        go.name += "(Clone)";
        go.transform.localPosition = new Vector2((float)ev["x"], (float)ev["y"]);
        var vista = go.AddComponent<PhotonView>();
        vista.viewID = (int)ev["vista"];
        vista.ownerId = (int)ev["dueno"];
        return go;
    }

    internal static void Enviar(JsonObject ev, bool todos, bool cache)
    {
        ev["op"] = "ev";
        ev["todos"] = todos;
        ev["cache"] = cache;
        conexion.Enviar(ev);
    }

    /// <summary>
    /// Values come back only as string, int, bool or null, whereas Photon keeps the type each value
    /// was sent with.
    /// </summary>
    static object[] Valores(JsonNode datos) => datos.AsArray().Select(v => v == null ? null
        : v.GetValueKind() == JsonValueKind.String ? (string)v : v.GetValueKind() == JsonValueKind.Number ? (object)(int)v : (bool)v).ToArray();

    //cada cuadro: lo que llegó del servidor, el ping cada segundo y las vistas propias diez veces por segundo
    internal static void Atender()
    {
        while (conexion.llegadas.TryDequeue(out var m))
        {
            var comportamientos = PhotonView.Find((int?)m["vista"] ?? 0)?.gameObject.GetComponents<MonoBehaviour>();
            switch ((string)(m["tipo"] ?? m["op"]))
            {
                case "joined":
                    actor = (int)m["actor"];
                    isMasterClient = (bool)m["master"];
                    PlayerLoop.Call("OnJoinedRoom");
                    break;
                case "inst": Construir(m); break;
                case "rpc":
                    if (comportamientos == null) Debug.Log("RPC " + m["metodo"] + ": no existe la vista " + m["vista"]);
                    else foreach (var mb in comportamientos)
                    {
                        var metodo = PlayerLoop.Method(mb, (string)m["metodo"]);
                        if (metodo != null && metodo.IsDefined(typeof(PunRPC), false)) PlayerLoop.Invoke(mb, metodo, Valores(m["args"]));
                    }
                    break;
                case "ser": Serializar(comportamientos, new PhotonStream(false, Valores(m["datos"]))); break;
            }
        }
        if (DateTime.Now - conexion.pingEnviado > TimeSpan.FromSeconds(1))
        {
            conexion.pingEnviado = DateTime.Now;
            conexion.Enviar(new JsonObject { ["op"] = "ping" });
        }
        if (actor == 0 || DateTime.Now - serializado < TimeSpan.FromSeconds(0.1)) return;
        serializado = DateTime.Now;
        foreach (var vista in GameObject.escena.SelectMany(g => g.GetComponents<PhotonView>()).Where(v => v.isMine).ToList())
        {
            var escritura = new PhotonStream(true, null);
            Serializar(vista.gameObject.GetComponents<MonoBehaviour>(), escritura);
            if (escritura.escritos.Count > 0)
                Enviar(new JsonObject { ["tipo"] = "ser", ["vista"] = vista.viewID, ["datos"] = JsonSerializer.SerializeToNode(escritura.escritos) }, false, false);
        }
    }

    static void Serializar(MonoBehaviour[] comportamientos, PhotonStream stream)
    {
        foreach (var mb in comportamientos ?? new MonoBehaviour[0]) PlayerLoop.Invoke(mb, "OnPhotonSerializeView", stream, new PhotonMessageInfo());
    }
}

class PhotonHandler : MonoBehaviour
{
    void Update() => PhotonNetwork.Atender();
}

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID;
    public int ownerId;//0: de la escena, del master
    public bool isMine => ownerId == PhotonNetwork.actor || ownerId == 0 && PhotonNetwork.isMasterClient;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters) =>
        PhotonNetwork.Enviar(new JsonObject { ["tipo"] = "rpc", ["vista"] = viewID, ["metodo"] = methodName, ["args"] = JsonSerializer.SerializeToNode(parameters) },
            true, target == PhotonTargets.AllBufferedViaServer);

    public static PhotonView Find(int viewID) =>
        GameObject.escena.SelectMany(g => g.GetComponents<PhotonView>()).FirstOrDefault(v => v.viewID == viewID);
}

public class PhotonStream
{
    public readonly bool isWriting;
    internal readonly List<object> escritos = new List<object>();
    readonly object[] leidos;
    int pos;

    public PhotonStream(bool write, object[] incomingData)
    {
        isWriting = write;
        leidos = incomingData;
    }

    public void SendNext(object obj) => escritos.Add(obj);
    public object ReceiveNext() => leidos[pos++];

    public void ResetWriteStream() => escritos.Clear();
}
