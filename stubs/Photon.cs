// Stand-in for the Photon game server client (PUN): own code written from what src/ calls, not the
// real library. There is no server: rooms live in this process, by region, in static state, and
// every callback runs at once, inside the call that causes it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>Property table. Reading a missing key gives null, as in Photon.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                TryGetValue(key, out value);
                return value;
            }
            set
            {
                base[key] = value;
            }
        }
    }
}

namespace Photon
{
    /// <summary>Base for behaviours that get the network callbacks.</summary>
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
        public virtual void OnConnectedToMaster()
        {
        }

        public virtual void OnDisconnectedFromPhoton()
        {
        }

        public virtual void OnJoinedRoom()
        {
        }

        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
        {
        }

        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
        {
        }
    }
}

/// <summary>Photon cloud regions, numbered in PUN's order.</summary>
public enum CloudRegionCode
{
    eu = 0,
    us = 1,
    asia = 2,
    jp = 3,
    au = 4,
    usw = 5,
    sa = 6,
    cae = 7,
    kr = 8,
    @in = 9,
    ru = 10
}

public class PhotonPlayer
{
    public ExitGames.Client.Photon.Hashtable CustomProperties { get; private set; } = new ExitGames.Client.Photon.Hashtable();

    public bool IsMasterClient
    {
        get { return PhotonNetwork.masterClient == this; }
    }

    /// <summary>Merges the given properties into CustomProperties.</summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        foreach (KeyValuePair<object, object> pair in propertiesToSet)
        {
            CustomProperties[pair.Key] = pair.Value;
        }
    }
}

public class RoomInfo
{
    public string Name { get; protected set; }
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();

    public int PlayerCount
    {
        get { return players.Count; }
    }
}

public class Room : RoomInfo
{
    internal PhotonPlayer masterClient;

    internal Room(string name)
    {
        Name = name;
    }
}

public static class PhotonNetwork
{
    static readonly Dictionary<CloudRegionCode, List<Room>> rooms = new Dictionary<CloudRegionCode, List<Room>>();

    public static bool autoJoinLobby = true;
    public static bool automaticallySyncScene;

    /// <summary>Stand-in: when false, ConnectToRegion fails as if the server could not be reached.</summary>
    public static bool StandInServerReachable = true;
    /// <summary>Stand-in: what GetPing answers, in milliseconds.</summary>
    public static int StandInPing = 50;

    public static PhotonPlayer player { get; private set; } = new PhotonPlayer();
    public static bool connected { get; private set; }
    public static CloudRegionCode CloudRegion { get; private set; }
    public static Room room { get; private set; }

    public static PhotonPlayer masterClient
    {
        get { return room == null ? null : room.masterClient; }
    }

    public static bool isMasterClient
    {
        get { return room != null && room.masterClient == player; }
    }

    /// <summary>
    /// Connects to the region's master server and calls OnConnectedToMaster. Returns false, with no
    /// callback, when already connected, when there is no internet or when the stand-in server is
    /// unreachable.
    /// </summary>
    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
    {
        if (connected || !StandInServerReachable || Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        connected = true;
        CloudRegion = region;
        Debug.Log("Photon: connected to region " + region);
        Callback(b => b.OnConnectedToMaster());
        return true;
    }

    /// <summary>Leaves any room, then calls OnDisconnectedFromPhoton.</summary>
    public static void Disconnect()
    {
        if (!connected)
        {
            return;
        }
        LeaveRoom();
        connected = false;
        Callback(b => b.OnDisconnectedFromPhoton());
    }

    /// <summary>
    /// Joins the named room of the connected region and calls OnJoinedRoom. A missing room calls
    /// OnPhotonJoinRoomFailed. Returns false only when the request cannot be sent (not connected,
    /// or already in a room).
    /// </summary>
    public static bool JoinRoom(string roomName)
    {
        if (!connected || room != null)
        {
            return false;
        }
        Room target = RegionRooms(CloudRegion).FirstOrDefault(r => r.Name == roomName);
        if (target == null)
        {
            Callback(b => b.OnPhotonJoinRoomFailed(new object[] { (short)32758, "Game does not exist" }));
            return true;
        }
        target.players.Add(player);
        room = target;
        Callback(b => b.OnJoinedRoom());
        return true;
    }

    /// <summary>
    /// Creates the named room in the connected region with the local player as its master client,
    /// then calls OnJoinedRoom. Returns false when not connected or already in a room.
    /// </summary>
    public static bool CreateRoom(string roomName)
    {
        if (!connected || room != null)
        {
            return false;
        }
        room = OpenRoom(CloudRegion, roomName, player);
        Callback(b => b.OnJoinedRoom());
        return true;
    }

    /// <summary>Leaves the current room. An emptied room is closed.</summary>
    public static bool LeaveRoom()
    {
        if (room == null)
        {
            return false;
        }
        Room left = room;
        room = null;
        RemovePlayer(left, player);
        return true;
    }

    /// <summary>The rooms of the connected region; none when not connected.</summary>
    public static RoomInfo[] GetRoomList()
    {
        return connected ? RegionRooms(CloudRegion).ToArray<RoomInfo>() : new RoomInfo[0];
    }

    public static int GetPing()
    {
        return StandInPing;
    }

    /// <summary>
    /// Stand-in: another player opens a room in the region, with the given player properties. That
    /// player is the room's master client.
    /// </summary>
    public static Room StandInOpenRoom(CloudRegionCode region, string roomName, ExitGames.Client.Photon.Hashtable playerProperties)
    {
        return OpenRoom(region, roomName, StandInPlayer(playerProperties));
    }

    /// <summary>A new room in the region, with its creator in it as master client.</summary>
    static Room OpenRoom(CloudRegionCode region, string roomName, PhotonPlayer creator)
    {
        Room opened = new Room(roomName);
        opened.players.Add(creator);
        opened.masterClient = creator;
        RegionRooms(region).Add(opened);
        return opened;
    }

    /// <summary>
    /// Stand-in: another player, with the given properties, joins the local player's room, which
    /// calls OnPhotonPlayerConnected. Throws when the local player is in no room.
    /// </summary>
    public static PhotonPlayer StandInPlayerJoins(ExitGames.Client.Photon.Hashtable playerProperties)
    {
        if (room == null)
        {
            throw new InvalidOperationException("The local player is not in a room.");
        }
        PhotonPlayer joiner = StandInPlayer(playerProperties);
        room.players.Add(joiner);
        Callback(b => b.OnPhotonPlayerConnected(joiner));
        return joiner;
    }

    /// <summary>Stand-in: back to the start, with no rooms, disconnected, and a fresh local player.</summary>
    public static void StandInReset()
    {
        rooms.Clear();
        player = new PhotonPlayer();
        connected = false;
        CloudRegion = CloudRegionCode.eu;
        room = null;
        autoJoinLobby = true;
        automaticallySyncScene = false;
        StandInServerReachable = true;
        StandInPing = 50;
    }

    static PhotonPlayer StandInPlayer(ExitGames.Client.Photon.Hashtable playerProperties)
    {
        PhotonPlayer other = new PhotonPlayer();
        if (playerProperties != null)
        {
            other.SetCustomProperties(playerProperties);
        }
        return other;
    }

    static List<Room> RegionRooms(CloudRegionCode region)
    {
        List<Room> list;
        if (!rooms.TryGetValue(region, out list))
        {
            list = new List<Room>();
            rooms[region] = list;
        }
        return list;
    }

    static void RemovePlayer(Room from, PhotonPlayer leaving)
    {
        from.players.Remove(leaving);
        if (from.PlayerCount == 0)
        {
            foreach (List<Room> list in rooms.Values)
            {
                list.Remove(from);
            }
        }
        else if (from.masterClient == leaving)
        {
            from.masterClient = from.players[0];
        }
    }

    static void Callback(Action<Photon.PunBehaviour> call)
    {
        foreach (Photon.PunBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<Photon.PunBehaviour>())
        {
            call(behaviour);
        }
    }
}
