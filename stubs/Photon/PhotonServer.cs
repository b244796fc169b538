// Stand-in for Photon's cloud, for the PUN and Chat clients alike: a TCP server on loopback, one JSON
// object a line (rooms with cached events; chat channels, friends and statuses), and the clients' connection to it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using ExitGames.Client.Photon.Chat;

public static class PhotonServer
{
    class Cliente
    {
        public StreamWriter salida;
        public string sala, usuario;
        public int estado;
        public readonly HashSet<string> canales = new HashSet<string>(), amigos = new HashSet<string>();
    }

    static readonly List<Cliente> clientes = new List<Cliente>();
    static readonly Dictionary<string, List<string>> cache = new Dictionary<string, List<string>>();//los eventos guardados de cada sala
    static readonly Dictionary<string, int> actores = new Dictionary<string, int>();

    //devuelve el puerto en que escucha (0: uno libre)
    public static int Start(int port)
    {
        var escucha = new TcpListener(IPAddress.Loopback, port);
        escucha.Start();
        new Thread(() => { while (true) { var tcp = escucha.AcceptTcpClient(); new Thread(() => Atender(tcp)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
        return ((IPEndPoint)escucha.LocalEndpoint).Port;
    }

    static void Atender(TcpClient tcp)
    {
        var c = new Cliente { salida = new StreamWriter(tcp.GetStream()) { AutoFlush = true } };
        var entrada = new StreamReader(tcp.GetStream());
        lock (clientes) clientes.Add(c);
        try { for (string linea; (linea = entrada.ReadLine()) != null;) lock (clientes) Procesar(c, linea, JsonNode.Parse(linea).AsObject()); }
        catch (IOException) { }
        lock (clientes)
        {
            clientes.Remove(c);
            if (c.usuario != null) Estado(c.usuario, ChatUserStatus.Offline);
            if (c.sala != null && !clientes.Any(o => o.sala == c.sala)) cache.Remove(c.sala);
        }
    }

    static void Procesar(Cliente c, string linea, JsonObject m)
    {
        switch ((string)m["op"])
        {
            case "ping": c.salida.WriteLine(Conexion.Pong); break;
            case "join":
                c.sala = (string)m["room"];
                if (!cache.ContainsKey(c.sala)) { cache[c.sala] = new List<string>(); actores[c.sala] = 0; }
                cache[c.sala].ForEach(c.salida.WriteLine);
                // Only the first actor to join is master; Photon names a new master client when it
                // leaves, which this server never announces.
                c.salida.WriteLine(new JsonObject { ["op"] = "joined", ["actor"] = ++actores[c.sala], ["master"] = actores[c.sala] == 1 }.ToJsonString());
                break;
            case "ev":
                foreach (var o in clientes.Where(o => o.sala == c.sala && (o != c || (bool)m["todos"]))) o.salida.WriteLine(linea);
                if ((bool)m["cache"]) cache[c.sala].Add(linea);
                break;
            case "login":
                c.usuario = (string)m["user"];
                c.salida.WriteLine(linea);
                break;
            case "sub":
                c.canales.UnionWith(m["channels"].Deserialize<string[]>());
                c.salida.WriteLine(linea);
                break;
            case "pub":
                m["sender"] = c.usuario;
                foreach (var o in clientes.Where(o => o.canales.Contains((string)m["channel"]))) o.salida.WriteLine(m.ToJsonString());
                break;
            case "status": Estado(c.usuario, c.estado = (int)m["status"]); break;
            case "friends":
                foreach (var amigo in m["users"].Deserialize<string[]>())
                {
                    c.amigos.Add(amigo);
                    c.salida.WriteLine(Status(amigo, clientes.FirstOrDefault(o => o.usuario == amigo)?.estado ?? ChatUserStatus.Offline));
                }
                break;
        }
    }

    static string Status(string usuario, int estado) => new JsonObject { ["op"] = "status", ["user"] = usuario, ["status"] = estado }.ToJsonString();

    //el estado de un usuario llega a todos los que lo tienen de amigo
    static void Estado(string usuario, int estado)
    {
        foreach (var o in clientes.Where(o => o.amigos.Contains(usuario))) o.salida.WriteLine(Status(usuario, estado));
    }
}

class Conexion
{
    internal const string Pong = "{\"op\":\"pong\"}";
    readonly TcpClient tcp;
    readonly StreamWriter salida;
    internal readonly ConcurrentQueue<JsonObject> llegadas = new ConcurrentQueue<JsonObject>();
    internal DateTime pingEnviado;
    internal int ping;//la última ida y vuelta al servidor, en ms

    internal Conexion()
    {
        var ajustes = PhotonNetwork.PhotonServerSettings;
        tcp = new TcpClient(ajustes.ServerAddress, ajustes.ServerPort);
        salida = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
        var entrada = new StreamReader(tcp.GetStream());
        new Thread(() =>
        {
            try
            {
                for (string linea; (linea = entrada.ReadLine()) != null;)
                {
                    if (linea == Pong) ping = (int)(DateTime.Now - pingEnviado).TotalMilliseconds;
                    else llegadas.Enqueue(JsonNode.Parse(linea).AsObject());
                }
            }
            catch (IOException) { }
        }) { IsBackground = true }.Start();
    }

    internal void Enviar(JsonObject m) { lock (salida) salida.WriteLine(m.ToJsonString()); }
    internal void Cerrar() => tcp.Close();
}
