// Stand-in for the Photon server (not Photon): rooms by name, actor numbers from 1 in join order,
// relaying what the PUN client stand-in sends and keeping the buffered part for later joiners.
// It listens on loopback at the settings' port, or at --port N; one JSON message a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

class Client
{
    public int Actor;
    public Room Room;
    public StreamWriter Writer;

    public void Send(string line)
    {
        try
        {
            Writer.WriteLine(line);
        }
        catch (IOException)
        {
        }
    }
}

class Room
{
    public string Name;
    public int LastActor;
    public List<Client> Clients = new List<Client>();
    /// <summary>
    /// Buffered messages stay until the room closes, even after their sender leaves, whereas Photon
    /// by default drops a leaving actor's cached events, so here a later joiner still receives
    /// them.
    /// </summary>
    public List<string> Buffer = new List<string>();
}

static class Program
{
    static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

    static void Main(string[] args)
    {
        int port = args.Length > 1 && args[0] == "--port"
            ? int.Parse(args[1])
            : (int)JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "PhotonServerSettings.json")))["AppSettings"]["Port"];
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("Photon server stand-in listening on port " + port);
        while (true)
        {
            TcpClient tcp = listener.AcceptTcpClient();
            new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient tcp)
    {
        Client client = new Client { Writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true } };
        StreamReader reader = new StreamReader(tcp.GetStream());
        try
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                lock (rooms)
                {
                    Handle(client, line);
                }
            }
        }
        catch (IOException)
        {
        }
        lock (rooms)
        {
            Leave(client);
        }
        tcp.Close();
    }

    static void Handle(Client client, string line)
    {
        JsonObject message = JsonNode.Parse(line).AsObject();
        string op = (string)message["op"];
        string name = (string)message["room"];
        if (op == "send" && client.Room != null)
        {
            if ((bool)message["buffered"])
            {
                client.Room.Buffer.Add(line);
            }
            foreach (Client other in client.Room.Clients.Where(c => c != client || (string)message["to"] == "all"))
            {
                other.Send(line);
            }
        }
        else if (client.Room != null)
        {
            Error(client, "Already in room " + client.Room.Name);
        }
        else if (op == "create")
        {
            name = string.IsNullOrEmpty(name) ? Guid.NewGuid().ToString("N") : name;
            if (rooms.ContainsKey(name))
            {
                Error(client, "A room named " + name + " already exists");
                return;
            }
            rooms[name] = new Room { Name = name };
            Enter(client, rooms[name], true);
        }
        else if (op == "join")
        {
            if (string.IsNullOrEmpty(name) || !rooms.ContainsKey(name))
            {
                Error(client, "No room named " + name);
                return;
            }
            Enter(client, rooms[name], false);
        }
    }

    static void Error(Client client, string text)
    {
        client.Send(new JsonObject { ["op"] = "error", ["message"] = text }.ToJsonString());
    }

    static void Enter(Client client, Room room, bool created)
    {
        client.Room = room;
        client.Actor = ++room.LastActor;
        Tell(room, "entered", client.Actor);
        room.Clients.Add(client);
        JsonArray actors = new JsonArray(room.Clients.Select(c => (JsonNode)c.Actor).ToArray());
        client.Send(new JsonObject { ["op"] = "joined", ["room"] = room.Name, ["actor"] = client.Actor, ["created"] = created, ["actors"] = actors }.ToJsonString());
        room.Buffer.ForEach(client.Send);
    }

    static void Leave(Client client)
    {
        Room room = client.Room;
        if (room == null)
        {
            return;
        }
        room.Clients.Remove(client);
        if (room.Clients.Count == 0)
        {
            rooms.Remove(room.Name);
        }
        Tell(room, "left", client.Actor);
    }

    static void Tell(Room room, string op, int actor)
    {
        room.Clients.ForEach(c => c.Send(new JsonObject { ["op"] = op, ["actor"] = actor }.ToJsonString()));
    }
}
