// Stand-in for Photon's Realtime and Chat types (not Photon): players, rooms and app settings.
using System.Collections.Generic;

namespace Photon.Realtime
{
    /// <summary>
    /// Two Player objects with the same actor number are not Equal here, whereas Photon's Player
    /// compares actor numbers.
    /// </summary>
    public class Player
    {
        public Player(int actorNumber)
        {
            ActorNumber = actorNumber;
        }

        public int ActorNumber { get; private set; }
    }

    public class Room
    {
        public string Name;
        internal List<Player> players = new List<Player>();

        public int PlayerCount
        {
            get { return players.Count; }
        }
    }

    public enum ConnectionProtocol
    {
        Udp,
        Tcp
    }

    public class AppSettings
    {
        public string AppIdChat;
        public string AppVersion;
        public string FixedRegion;
        public bool NetworkLogging;
        public ConnectionProtocol Protocol;
        public bool EnableProtocolFallback;
        public string Server;
        public int Port;

        public bool IsBestRegion
        {
            get { return string.IsNullOrEmpty(FixedRegion); }
        }

        public bool IsDefaultNameServer
        {
            get { return string.IsNullOrEmpty(Server); }
        }
    }
}

namespace Photon.Chat
{
    public class ChatAppSettings
    {
        public string AppIdChat;
        public string AppVersion;
        public string FixedRegion;
        public bool NetworkLogging;
        public Photon.Realtime.ConnectionProtocol Protocol;
        public bool EnableProtocolFallback;
        public string Server;
        public ushort Port;
    }
}
