// Stand-in for Prime31's GameKit plugin (not its code): peer-to-peer play is not available here: no peers,
// never connected, nothing is sent, and the events never fire.
using System;
using System.Collections.Generic;

/// <summary>
/// Keeps one piece of state, the session mode, which setSessionMode stores and currentSessionMode
/// returns; the other calls do nothing or return an empty array or string, false, or "not
/// connected".
/// </summary>
public enum GameKitSessionMode
{
    Peer = 0,
    Server = 1,
    Client = 2
}

public static class GameKitBinding
{
    static GameKitSessionMode mode = GameKitSessionMode.Peer;

    public static void showPeerPicker(bool useWiFi) { }

    public static void setSessionMode(GameKitSessionMode sessionMode) { mode = sessionMode; }

    public static GameKitSessionMode currentSessionMode() { return mode; }

    public static string[] getConnectedPeers() { return new string[0]; }

    public static string displayNameForPeer(string peerId) { return ""; }

    /// <summary>Gives an error text: there is no session.</summary>
    public static string sendData(string gameObject, string method, string param, bool reliable)
    {
        return "not connected";
    }

    public static string sendMessageToPeers(string[] peers, string gameObject, string method, string param, bool reliable)
    {
        return "not connected";
    }

    public static void invalidateSession() { }

    public static void setVoiceChatEnabled(bool enabled) { }
}

public static class GameKitManager
{
    public static List<string> connectedPeers = new List<string>();

    public static bool isConnected() { return false; }

    public static event Action<string> receivedConnectionRequestFromPeer;
    public static event Action<string> peerBecameAvailable;
    public static event Action<string> peerBecameUnavailable;
    public static event Action<string> peerConnected;
    public static event Action<string> peerDisconnected;
    public static event Action peerPickerCancelled;
    public static event Action<string> peerConnectedForVoiceChat;
    public static event Action<string> peerDisconnectedFromVoiceChat;
}
