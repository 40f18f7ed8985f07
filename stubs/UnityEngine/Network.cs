// Stand-in for the Unity engine: the legacy networking. Hosts are listed as a master server would list them, a
// connection is made at once, sent RPCs are written to the log and those for the server handed to the server
// in this process, and an incoming RPC is delivered as a server's message would arrive.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum RPCMode { Server, Others, All, OthersBuffered, AllBuffered }
	public enum NetworkConnectionError { NoError = 0 }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPCAttribute : Attribute { }

	public struct NetworkPlayer
	{
		/// <summary>
		/// Always loopback, unlike Unity, which gives the player's own address.
		/// </summary>
		public string ipAddress { get { return "127.0.0.1"; } }
	}

	public class HostData
	{
		public string gameType, gameName, comment;
		public int connectedPlayers, playerLimit, port;
		public string[] ip;
	}

	public static class Network
	{
		public static bool isClient { get; private set; }
		public static NetworkPlayer player { get { return new NetworkPlayer(); } }
		// Host API: the game's server in this process; it gets each RPC sent to RPCMode.Server, with the view that sent it.
		public static Action<NetworkView, string, object[]> server;
		/// <summary>
		/// Ignores the host and connects at once, unlike Unity, where OnConnectedToServer arrives
		/// later.
		/// </summary>
		public static NetworkConnectionError Connect(HostData host)
		{
			isClient = true;
			Host.SendAll("OnConnectedToServer");
			return NetworkConnectionError.NoError;
		}
		public static void Disconnect() { isClient = false; }
	}

	public static class MasterServer
	{
		static List<HostData> hosts = new List<HostData>(), received = new List<HostData>(), answer = new List<HostData>();
		static int requested;
		// Lists a host on this machine, as a server program would register itself.
		public static void RegisterHost(string gameTypeName, string gameName, string comment)
		{
			hosts.Add(new HostData { gameType = gameTypeName, gameName = gameName, comment = comment, connectedPlayers = 1, playerLimit = 33, port = 25000, ip = new string[] { Network.player.ipAddress } });
		}
		// The list asked for arrives in the next frame; until then the last one received is polled.
		public static void RequestHostList(string gameTypeName) { Arrive(); answer = hosts.FindAll(h => h.gameType == gameTypeName); requested = Host.frame; }
		public static HostData[] PollHostList() { Arrive(); return received.ToArray(); }
		static void Arrive() { if (Host.frame > requested) received = answer; }
	}

	public class NetworkView : Behaviour
	{
		public void RPC(string name, RPCMode mode, params object[] args)
		{
			Host.log.Add("RPC to " + mode + ": " + name + "(" + string.Join(", ", args) + ")");
			if (mode == RPCMode.Server && Network.server != null)
				Network.server(this, name, args);
		}

		// Host API: an RPC arriving for this view's object, delivered to the [RPC] method of that name.
		public void Receive(string name, params object[] args)
		{
			foreach (Component c in gameObject.components.ToArray())
				foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.IsDefined(typeof(RPCAttribute), true))
						m.Invoke(c, args);
		}
	}
}
