/*
 * Describes one player's lobby entry: network id, user name, chosen car type and skin, ready flag
 * and guid. PackItself flattens it into a ';'-separated string and UnpackItself reads that string
 * back, so both must keep the same field order. CompareTo places the server's entry first.
 * IterateCarType and IterateCarSkin cycle the car choices, wrapping back to 0.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class NetworkPlayerDesc : IComparable {
    public string _netID;
    
    public string _userName;
    
    public int _carType;
    
    public int _carSkin;
    
    public bool _isReady;
    
    public string _guid;
    
    /// <summary>
    /// In QuickMatch_Internet mode ids are compared with NetService.netID, and in Host mode with
    /// this machine's IP address. Every other mode returns false.
    /// </summary>
    public virtual bool IsLocal() {
        if ((NetService.connectionMode == NetService.ConnectionMode.QuickMatch_Internet)) {
            return (_netID == NetService.netID);
        }
        if ((NetService.connectionMode == NetService.ConnectionMode.Host)) {
            return (_netID == Network.player.ipAddress);
        }
        return false;
    }
    
    /// <summary>
    /// The server's entry sorts first; all other entries sort by netID in descending order.
    /// Comparing with anything that is not a NetworkPlayerDesc returns 0.
    /// </summary>
    public virtual int CompareTo(object other) {
        string serverID = NetService.serverNetID;
        if ((other is NetworkPlayerDesc)) {
            NetworkPlayerDesc otherPlayer = (NetworkPlayerDesc)other;
            if ((_netID == serverID)) {
                return -1;
            }
            if ((otherPlayer._netID == serverID)) {
                return 1;
            }
            else {
                return otherPlayer._netID.CompareTo(_netID);
            }
        }
        else {
            return 0;
        }
    }
    
    public NetworkPlayerDesc(string id, string name, string guid) {
        _netID = id;
        _userName = name;
        _carType = 0;
        _carSkin = 0;
        _isReady = false;
        _guid = guid;
    }
    
    /// <summary>
    /// Fields are written in the order id, name, type, skin, ready, guid. Any ';' in the user name
    /// becomes ':' so the name cannot add a field; for example, the name "a;b" is sent as "a:b".
    /// </summary>
    public virtual string PackItself() {
        string data = _netID;
        data = RuntimeServices.op_Addition(data, RuntimeServices.op_Addition(";", _userName.Replace(";"[0], ":"[0])));
        data = RuntimeServices.op_Addition(data, RuntimeServices.op_Addition(";", _carType));
        data = RuntimeServices.op_Addition(data, RuntimeServices.op_Addition(";", _carSkin));
        data = RuntimeServices.op_Addition(data, RuntimeServices.op_Addition(";", _isReady));
        data = RuntimeServices.op_Addition(data, RuntimeServices.op_Addition(";", _guid));
        return data;
    }
    
    /// <summary>
    /// The string must split into exactly 6 fields. Otherwise an error is logged and every field
    /// keeps its previous value.
    /// </summary>
    public virtual void UnpackItself(string data) {
        string[] fields = data.Split(";"[0]);
        if ((fields.Length == 6)) {
            _netID = fields[0];
            _userName = fields[1];
            _carType = int.Parse(fields[2]);
            _carSkin = int.Parse(fields[3]);
            _isReady = bool.Parse(fields[4]);
            _guid = fields[5];
        }
        else {
            Debug.Log("ERROR: Network player serialised info has wrong format");
        }
    }
    
    public virtual void CopyFrom(NetworkPlayerDesc playerDesc) {
        _netID = playerDesc._netID;
        _userName = playerDesc._userName;
        _carType = playerDesc._carType;
        _carSkin = playerDesc._carSkin;
        _isReady = playerDesc._isReady;
        _guid = playerDesc._guid;
    }
    
    /// <summary>
    /// Empty here. Because it is virtual, an override can adjust the pair after each type or skin
    /// change.
    /// </summary>
    public virtual void HandleCarTypeAndCarSkinSpecialCombinations() {
    }
    
    /// <summary>
    /// Wraps after the last type: with kMaxNumTypeCars of 4, type 3 becomes 4, which is above 3, so
    /// it resets to 0.
    /// </summary>
    public virtual void IterateCarType() {
        _carType++;
        if ((_carType > (MultiplayerGUI.kMaxNumTypeCars - 1))) {
            _carType = 0;
        }
        HandleCarTypeAndCarSkinSpecialCombinations();
    }
    
    public virtual void IterateCarSkin() {
        _carSkin++;
        if ((_carSkin > (MultiplayerGUI.kMaxNumCarSkins - 1))) {
            _carSkin = 0;
        }
        HandleCarTypeAndCarSkinSpecialCombinations();
    }
}
