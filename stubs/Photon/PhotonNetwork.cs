// Stand-in for the Photon PUN 2 client (not Photon): the members this game calls. It talks to the
// server stand-in (stubs/PhotonServer) over TCP, one JSON message a line; what arrives is handled
// on the main thread inside a frame.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Pun
{
    /// <summary>
    /// Only four of PUN's targets exist here; PUN also has MasterClient, OthersBuffered and
    /// AllViaServer.
    /// </summary>
    public enum RpcTarget
    {
        All,
        Others,
        AllBuffered,
        AllBufferedViaServer
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }

    public class ServerSettings
    {
        public AppSettings AppSettings = new AppSettings();
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
    }

    public class PhotonView : MonoBehaviour
    {
        public int ViewID;
        // 0 for a view that stands in a scene: the master client owns it.
        public int ownerActor;

        public Player Owner
        {
            get { return ownerActor == 0 ? PhotonNetwork.PlayerList.FirstOrDefault() : new Player(ownerActor); }
        }

        public bool IsMine
        {
            get { return Owner?.ActorNumber == PhotonNetwork.LocalPlayer?.ActorNumber; }
        }

        public static PhotonView Find(int viewID)
        {
            return Engine.objects.SelectMany(o => o.components.OfType<PhotonView>()).FirstOrDefault(v => v.ViewID == viewID);
        }

        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            if (target == RpcTarget.All || target == RpcTarget.AllBuffered)
            {
                Invoke(methodName, parameters);
            }
            PhotonNetwork.Send(target == RpcTarget.AllBufferedViaServer ? "all" : "others", target != RpcTarget.All && target != RpcTarget.Others,
                new JsonObject { ["kind"] = "rpc", ["view"] = ViewID, ["method"] = methodName, ["args"] = new JsonArray(parameters.Select(p => (JsonNode)PhotonNetwork.Encode(p)).ToArray()) });
        }

        // Every [PunRPC] method of that name on the components of this view's object.
        internal void Invoke(string methodName, object[] parameters)
        {
            // When no component has a matching [PunRPC] method, nothing happens here, whereas PUN
            // logs an error.
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == methodName && m.IsDefined(typeof(PunRPC))))
                {
                    Engine.Safe(() => method.Invoke(behaviour, parameters));
                }
            }
        }
    }

    public static class PhotonNetwork
    {
        // As Unity's Resources/PhotonServerSettings asset would be, shipped beside the game.
        public static ServerSettings PhotonServerSettings = JsonSerializer.Deserialize<ServerSettings>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "PhotonServerSettings.json")),
            new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } });

        public static bool AutomaticallySyncScene;
        public static Player LocalPlayer;
        public static Room CurrentRoom;
        private static StreamWriter server;
        private static int lastViewId;
        private static readonly ConcurrentQueue<JsonObject> inbox = new ConcurrentQueue<JsonObject>();

        // Ordered by actor number; the first is the master client.
        public static Player[] PlayerList
        {
            get { return CurrentRoom == null ? new Player[0] : CurrentRoom.players.ToArray(); }
        }

        public static bool IsMasterClient
        {
            get { return LocalPlayer != null && PlayerList.FirstOrDefault() == LocalPlayer; }
        }

        public static bool ConnectUsingSettings()
        {
            // Only Server and Port are used: the app ID, region and protocol are ignored, and the
            // TCP connection opens synchronously, where PUN connects asynchronously.
            AppSettings settings = PhotonServerSettings.AppSettings;
            TcpClient tcp;
            try
            {
                tcp = new TcpClient(settings.Server, settings.Port);
            }
            catch (SocketException e)
            {
                Debug.LogError("Cannot connect to the server at " + settings.Server + ":" + settings.Port + ": " + e.Message);
                return false;
            }
            server = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
            StreamReader reader = new StreamReader(tcp.GetStream());
            new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        inbox.Enqueue(JsonNode.Parse(line).AsObject());
                    }
                }
                catch (IOException)
                {
                }
                // A lost connection is only logged here; PUN instead calls OnDisconnected, which
                // these callbacks lack.
                inbox.Enqueue(new JsonObject { ["op"] = "error", ["message"] = "Disconnected from the server" });
            }) { IsBackground = true }.Start();
            Engine.BeforeUpdate += Dispatch;
            inbox.Enqueue(new JsonObject { ["op"] = "connected" });
            return true;
        }

        public static bool JoinLobby()
        {
            inbox.Enqueue(new JsonObject { ["op"] = "lobby" });
            return true;
        }

        public static bool CreateRoom(string roomName)
        {
            // Returns true even with no connection, and a refused create or join only logs an
            // error, where PUN returns false when not ready and calls OnCreateRoomFailed or
            // OnJoinRoomFailed.
            server?.WriteLine(new JsonObject { ["op"] = "create", ["room"] = roomName }.ToJsonString());
            return true;
        }

        public static bool JoinRoom(string roomName)
        {
            server?.WriteLine(new JsonObject { ["op"] = "join", ["room"] = roomName }.ToJsonString());
            return true;
        }

        // The master client's level is loaded by every game in the room, now and when it joins.
        public static void LoadLevel(string levelName)
        {
            if (IsMasterClient && AutomaticallySyncScene)
            {
                Send("others", true, new JsonObject { ["kind"] = "level", ["name"] = levelName });
            }
            SceneManager.LoadScene(levelName);
        }

        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0)
        {
            int viewId = LocalPlayer.ActorNumber * 1000 + ++lastViewId;
            // Remote copies get only the position, so they spawn unrotated, and group is ignored,
            // whereas PUN sends rotation and group along.
            Send("others", true, new JsonObject { ["kind"] = "instantiate", ["prefab"] = prefabName, ["view"] = viewId, ["owner"] = LocalPlayer.ActorNumber, ["position"] = Encode(position) });
            GameObject go = Spawn(prefabName, viewId, LocalPlayer.ActorNumber, position);
            go.transform.rotation = rotation;
            return go;
        }

        private static GameObject Spawn(string prefabName, int viewId, int owner, Vector3 position)
        {
            GameObject go = UnityEngine.Object.Instantiate(Engine.Resources[prefabName], position, Quaternion.identity);
            go.GetComponent<PhotonView>().ViewID = viewId;
            go.GetComponent<PhotonView>().ownerActor = owner;
            return go;
        }

        // to: "others", or "all" for every game in the order the server relays; buffered messages
        // are replayed to later joiners.
        internal static void Send(string to, bool buffered, JsonObject message)
        {
            message["op"] = "send";
            message["to"] = to;
            message["buffered"] = buffered;
            server?.WriteLine(message.ToJsonString());
        }

        private static void Dispatch()
        {
            while (inbox.TryDequeue(out JsonObject m))
            {
                string op = (string)m["op"];
                if (op == "connected")
                {
                    Callback(c => c.OnConnectedToMaster());
                }
                else if (op == "lobby")
                {
                    Callback(c => c.OnJoinedLobby());
                }
                else if (op == "error")
                {
                    Debug.LogError((string)m["message"]);
                }
                else if (op == "joined")
                {
                    CurrentRoom = new Room { Name = (string)m["room"] };
                    CurrentRoom.players.AddRange(m["actors"].AsArray().Select(a => new Player((int)a)));
                    LocalPlayer = CurrentRoom.players.Find(p => p.ActorNumber == (int)m["actor"]);
                    if ((bool)m["created"])
                    {
                        Callback(c => c.OnCreatedRoom());
                    }
                    Callback(c => c.OnJoinedRoom());
                }
                else if (op == "entered")
                {
                    Player player = new Player((int)m["actor"]);
                    CurrentRoom.players.Add(player);
                    Callback(c => c.OnPlayerEnteredRoom(player));
                }
                else if (op == "left")
                {
                    // The leaver's instantiated objects stay in the scene here, whereas PUN by
                    // default destroys them when a player leaves.
                    Player player = CurrentRoom.players.Find(p => p.ActorNumber == (int)m["actor"]);
                    CurrentRoom.players.Remove(player);
                    Callback(c => c.OnPlayerLeftRoom(player));
                }
                else if ((string)m["kind"] == "level")
                {
                    // The rest waits a frame, so that the new scene's scripts start first.
                    SceneManager.LoadScene((string)m["name"]);
                    return;
                }
                else if ((string)m["kind"] == "instantiate")
                {
                    Spawn((string)m["prefab"], (int)m["view"], (int)m["owner"], (Vector3)Decode((string)m["position"]));
                }
                else if ((string)m["kind"] == "rpc")
                {
                    PhotonView view = PhotonView.Find((int)m["view"]);
                    if (view == null)
                    {
                        Debug.LogError("No PhotonView " + m["view"] + " for RPC " + m["method"]);
                    }
                    else
                    {
                        view.Invoke((string)m["method"], m["args"].AsArray().Select(a => Decode((string)a)).ToArray());
                    }
                }
            }
        }

        private static void Callback(Action<MonoBehaviourPunCallbacks> callback)
        {
            foreach (MonoBehaviourPunCallbacks target in Engine.Active<MonoBehaviourPunCallbacks>())
            {
                if (!target.gameObject.destroyed)
                {
                    Engine.Safe(() => callback(target));
                }
            }
        }

        // An RPC argument as text: its type's letter, then its value.
        internal static string Encode(object value)
        {
            switch (value)
            {
                case int i: return "i" + i;
                case bool b: return "b" + b;
                case float f: return "f" + f.ToString("R", CultureInfo.InvariantCulture);
                case Vector3 v: return "v" + string.Join(",", new[] { v.x, v.y, v.z }.Select(n => n.ToString("R", CultureInfo.InvariantCulture)));
                // Other types travel as their ToString text and arrive as strings, where PUN keeps
                // the types it can serialize, such as byte, string and arrays.
                default: return "s" + value;
            }
        }

        private static object Decode(string text)
        {
            string value = text.Substring(1);
            switch (text[0])
            {
                case 'i': return int.Parse(value);
                case 'b': return bool.Parse(value);
                case 'f': return float.Parse(value, CultureInfo.InvariantCulture);
                case 'v':
                    float[] n = value.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                    return new Vector3(n[0], n[1], n[2]);
                default: return value;
            }
        }
    }
}
