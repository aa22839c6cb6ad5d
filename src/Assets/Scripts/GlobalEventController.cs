/*
 * Holds the race-wide multiplayer state and turns local actions into network broadcasts. Static
 * helpers such as PauseGame, SendEndOfRaceEvent or OnLocalPlayerLoaded send a named RPC through
 * NetService with the single live instance as target. Each peer then runs the matching [RPC]
 * method, which updates the shared static flags, the per-car result arrays or GameManager's player
 * slots. Loading and readiness work as a handshake: each peer announces itself, and every receiver
 * recomputes whether all players have reached that stage. Awake must have run before any static
 * helper is used, because each helper broadcasts through the stored instance.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class GlobalEventController : MonoBehaviour {
    /// <summary>
    /// Broadcast target for every static helper; it stays null until an Awake has run.
    /// </summary>
    [NonSerialized]
    private static GlobalEventController _instance;
    
    /// <summary>
    /// True only after RecieveLevelWasLoadedForPlayer finds every counted slot loaded; a race
    /// restart sets it back to false.
    /// </summary>
    [NonSerialized]
    public static bool isEveryoneLoaded;
    
    [NonSerialized]
    public static bool isEveryoneReadyToStart;
    
    [NonSerialized]
    public static bool isGamePaused;
    
    [NonSerialized]
    public static bool blockOptions;
    
    /// <summary>
    /// Best lap time per car, indexed by car number and filled by RecieveEndOfRaceTime.
    /// </summary>
    [NonSerialized]
    public static float[] lapStore;
    
    /// <summary>
    /// Total race time per car, indexed the same way as lapStore.
    /// </summary>
    [NonSerialized]
    public static float[] raceStore;
    
    [NonSerialized]
    public static int[] carStore;
    
    /// <summary>
    /// Only the first instance registers the disconnect handlers, so a later copy does not
    /// subscribe twice. The three result arrays are recreated on every Awake, which clears any
    /// earlier results.
    /// </summary>
    public virtual void Awake() {
        if (_instance == null) {
            _instance = this;
            NetService.eventServerPlayerDisconnected += new NetService.NetEventHandlerWithID(this.OnNetServerPlayerDisconnected);
            NetService.eventDisconnectedFromServer += new NetService.NetEventHandlerNoArgs(this.OnNetDisconnectedFromServer);
        }
        lapStore = new float[Consts.MAX_NUM_CARS];
        raceStore = new float[Consts.MAX_NUM_CARS];
        carStore = new int[Consts.MAX_NUM_CARS];
    }
    
    /// <summary>
    /// Expects the text built by SendEndOfRaceEvent, with car number, race time and best lap
    /// separated by ';'. For example "3;95.2;30.1" stores 30.1 in lapStore[3] and 95.2 in
    /// raceStore[3]. Text with any other field count is ignored, and a car number outside the
    /// arrays returns before anything is written.
    /// </summary>
    [RPC]
    public virtual void RecieveEndOfRaceTime(string data) {
        string[] fields = data.Split(";"[0]);
        if ((fields.Length == 3)) {
            int carNo = int.Parse(fields[0]);
            // Parsing uses the invariant culture to match the sender, so '.' is read as the
            // decimal point whatever the receiver's locale.
            float raceTime = float.Parse(fields[1], System.Globalization.CultureInfo.InvariantCulture);
            float bestLapTime = float.Parse(fields[2], System.Globalization.CultureInfo.InvariantCulture);
            if (((carNo < 0) || (carNo >= lapStore.Length) || (carNo >= raceStore.Length) || (carNo >= carStore.Length))) {
                return;
            }
            lapStore[carNo] = bestLapTime;
            raceStore[carNo] = raceTime;
            carStore[carNo] = carNo;
        }
    }
    
    /// <summary>
    /// Writes both times with the invariant culture so that peers with a different locale can parse
    /// them back.
    /// </summary>
    public static void SendEndOfRaceEvent(int carNo, float raceTime, float bestLapTime) {
        string data = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(carNo, ";"), raceTime.ToString(System.Globalization.CultureInfo.InvariantCulture)), ";"), bestLapTime.ToString(System.Globalization.CultureInfo.InvariantCulture));
        NetService.BroadcastMessageToEveryone(_instance, "RecieveEndOfRaceTime", data, true);
    }
    
    /// <summary>
    /// Runs on every peer. Each slot whose id matches and that still has a car gets its car logic
    /// told about the disconnect before the car is destroyed. The slot stays in the array, but its
    /// car and id are cleared so a later lookup by that id no longer finds it.
    /// </summary>
    [RPC]
    public virtual void DestroyNetworkPlayer(string playerNetID) {
        for (int i = 0; (i < GameManager.MPplayer.Length); i++) {
            Player item = GameManager.MPplayer[i];
            if (((item._netID == playerNetID) && item.carObject)) {
                CarBaseLogic logic = ((CarBaseLogic)(item.carObject.GetComponent(typeof(CarBaseLogic))));
                logic.Disconnected();
                UnityEngine.Object.Destroy(item.carObject);
                item.carObject = null;
                item._netID = string.Empty;
                GameManager.MPplayer[i] = item;
            }
        }
    }
    
    /// <summary>
    /// Hooked to the server's player-disconnect event in Awake. It relays the lost client's id so
    /// every peer removes that player's car.
    /// </summary>
    [RPC]
    public virtual void OnNetServerPlayerDisconnected(string clientNetID) {
        Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("GlobalEventController:OnNetServerPlayerDisconnected( ", clientNetID), " )"));
        NetService.BroadcastMessageToEveryone(this, "DestroyNetworkPlayer", clientNetID, true);
    }
    
    /// <summary>
    /// The local peer lost the server, so it removes every car that does not belong to its own
    /// netID and keeps its own car.
    /// </summary>
    [RPC]
    public virtual void OnNetDisconnectedFromServer() {
        Debug.Log("GlobalEventController:OnNetDisconnectedFromServer");
        for (int i = 0; (i < GameManager.MPplayer.Length); i++) {
            Player item = GameManager.MPplayer[i];
            if (((item._netID != NetService.netID) && item.carObject)) {
                CarBaseLogic logic = ((CarBaseLogic)(item.carObject.GetComponent(typeof(CarBaseLogic))));
                logic.Disconnected();
                UnityEngine.Object.Destroy(item.carObject);
                item.carObject = null;
                item._netID = string.Empty;
                GameManager.MPplayer[i] = item;
            }
        }
    }
    
    public static void RestartMPRace() {
        NetService.BroadcastMessageToEveryone(_instance, "RestartMPRaceEventHandler", string.Empty, true);
    }
    
    /// <summary>
    /// Coroutine run on every peer. The load and ready flags are reset so the handshake must run
    /// again for the new race. The loading screen is shown and one second passes before the track
    /// scene is reloaded.
    /// </summary>
    [RPC]
    public virtual System.Collections.IEnumerator RestartMPRaceEventHandler(string emptyVar) {
        Debug.Log("Race Again_MP recieve");
        GameManager.ResetMPGame();
        isEveryoneLoaded = false;
        isEveryoneReadyToStart = false;
        GameManager.showLoadingScreen(GameManager.levelLoadingScreenNameString(GameManager.race_Track));
        yield return new WaitForSeconds(1f);
        Application.LoadLevel(GameManager.levelFileNameString(GameManager.race_Track));
    }
    
    /// <summary>
    /// Does nothing if the game is already in the requested state. Otherwise it only broadcasts the
    /// request, so local state changes when the RPC arrives and not here.
    /// </summary>
    public static void PauseGame(bool flag) {
        if ((flag == isGamePaused)) {
            return;
        }
        string netID = NetService.netID;
        if (flag) {
            NetService.BroadcastMessageToEveryone(_instance, "OnRecivePauseGame", netID, true);
        }
        else {
            NetService.BroadcastMessageToEveryone(_instance, "OnReciveUnpauseGame", netID, true);
        }
    }
    
    /// <summary>
    /// Pauses only this peer without broadcasting, and shows the tutorial pause UI instead of the
    /// normal one.
    /// </summary>
    public static void PauseGameInTutorialMode() {
        if (isGamePaused) {
            return;
        }
        Debug.Log("Paused for tutorial");
        isGamePaused = true;
        GameManager.game_IsPaused = true;
        Time.timeScale = 0;
        Base_GameLogic_NEW.Script__GameUIHandler.pauseUIForTutorial();
    }
    
    [RPC]
    public virtual void OnRecivePauseGame(string playerNetID) {
        Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("OnRecivePauseGame( ", playerNetID), ", "), isGamePaused), ")"));
        // A repeated pause message is ignored, so the pause UI opens only once.
        if (isGamePaused) {
            return;
        }
        isGamePaused = true;
        GameManager.game_IsPaused = true;
        // A timeScale of 0 stops time-scaled updates until OnReciveUnpauseGame sets it back to 1.
        Time.timeScale = 0;
        Base_GameLogic_NEW.Script__GameUIHandler.pauseUI();
    }
    
    [RPC]
    public virtual void OnReciveUnpauseGame(string playerNetID) {
        Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("OnReciveUnpauseGame( ", playerNetID), ", "), isGamePaused), ")"));
        if (!isGamePaused) {
            return;
        }
        isGamePaused = false;
        GameManager.game_IsPaused = false;
        Base_GameLogic_NEW.Script__GameUIHandler.unpauseUI();
        // Each platform may have its own pause menu instance. These are checked in the order
        // desktop, Android, iPhone, and only the first one found is destroyed.
        GameObject res_pauseMenu = GameObject.Find("Pause-Menu(Clone)");
        GameObject iphoneObject = GameObject.Find("Pause-Menu_iPhone(Clone)");
        GameObject res_pauseMenu_droid = GameObject.Find("Pause-Menu-Droid(Clone)");
        if (res_pauseMenu) {
            UnityEngine.Object.Destroy(res_pauseMenu);
        }
        else {
            if (res_pauseMenu_droid) {
                UnityEngine.Object.Destroy(res_pauseMenu_droid);
            }
            else {
                if (iphoneObject) {
                    UnityEngine.Object.Destroy(iphoneObject);
                }
            }
        }
        Resources.UnloadUnusedAssets();
        Time.timeScale = 1f;
    }
    
    /// <summary>
    /// Marks the sender loaded and recomputes the flag as an AND over the first race_NumPlayers
    /// slots. For example, with 3 players where slots 0 and 2 are already loaded, a message from
    /// slot 1 makes every slot true and sets isEveryoneLoaded. A sender outside those slots marks
    /// nothing.
    /// </summary>
    [RPC]
    public virtual void RecieveLevelWasLoadedForPlayer(string senderNetID) {
        isEveryoneLoaded = true;
        for (int i = 0; (i < GameManager.race_NumPlayers); i++) {
            if ((GameManager.MPplayer[i]._netID == senderNetID)) {
                GameManager.MPplayer[i]._isLoaded = true;
            }
            isEveryoneLoaded = (isEveryoneLoaded && GameManager.MPplayer[i]._isLoaded);
        }
        if (isEveryoneLoaded) {
            Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("RecieveLevelWasLoadedForPlayer ", senderNetID), " ALL LOADED"));
        }
        else {
            Debug.Log(RuntimeServices.op_Addition("RecieveLevelWasLoadedForPlayer ", senderNetID));
        }
    }
    
    /// <summary>
    /// Same AND-over-slots check as RecieveLevelWasLoadedForPlayer, but for the ready-to-start
    /// stage.
    /// </summary>
    [RPC]
    public virtual void RecievePlayerReadyToStart(string senderNetID) {
        isEveryoneReadyToStart = true;
        for (int i = 0; (i < GameManager.race_NumPlayers); i++) {
            if ((GameManager.MPplayer[i]._netID == senderNetID)) {
                GameManager.MPplayer[i]._isReadyToStart = true;
            }
            isEveryoneReadyToStart = (isEveryoneReadyToStart && GameManager.MPplayer[i]._isReadyToStart);
        }
        if (isEveryoneReadyToStart) {
            Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("RecievePlayerReadyToStart> ", senderNetID), " ALL READY"));
        }
        else {
            Debug.Log(RuntimeServices.op_Addition("RecievePlayerReadyToStart> ", senderNetID));
        }
    }
    
    public static void OnLocalPlayerLoaded() {
        Debug.Log(RuntimeServices.op_Addition("OnLocalPlayerLoaded ", NetService.netID));
        NetService.BroadcastMessageToEveryone(_instance, "RecieveLevelWasLoadedForPlayer", NetService.netID, true);
    }
    
    public static void OnLocalPlayerReadyToStart() {
        Debug.Log(RuntimeServices.op_Addition("OnLocalPlayerReadyToStart ", NetService.netID));
        NetService.BroadcastMessageToEveryone(_instance, "RecievePlayerReadyToStart", NetService.netID, true);
    }
    
    public static void MPBackToMenu() {
        NetService.BroadcastMessageToEveryone(_instance, "MPallQuit", string.Empty, true);
    }
    
    [RPC]
    public virtual void MPallQuit(string emptyVar) {
        GameManager.QuitToMenuMP();
    }
    
    /// <summary>
    /// Toggles the shared blockOptions flag on every peer: when it is clear, stopResume is sent to
    /// set it, and otherwise startResume is sent to clear it.
    /// </summary>
    public static void disable_Resume() {
        if (!blockOptions) {
            NetService.BroadcastMessageToEveryone(_instance, "stopResume", string.Empty, true);
        }
        else {
            NetService.BroadcastMessageToEveryone(_instance, "startResume", string.Empty, true);
        }
    }
    
    [RPC]
    public virtual void stopResume(string emptyVar) {
        blockOptions = true;
    }
    
    [RPC]
    public virtual void startResume(string emptyVar) {
        blockOptions = false;
    }
    
    public static void OnLocalPlayerFireNitro() {
        Debug.Log(RuntimeServices.op_Addition("You hit nos, netID is ", NetService.netID));
        NetService.BroadcastMessageToEveryone(_instance, "RecievePlayerFireNitro", NetService.netID, true);
    }
    
    /// <summary>
    /// Finds the sender's car by the object name "Car" followed by its netID. If no such object
    /// exists the message is ignored; otherwise the car logic's nitro control flag is set.
    /// </summary>
    [RPC]
    public virtual void RecievePlayerFireNitro(string senderNetID) {
        GameObject car = GameObject.Find(RuntimeServices.op_Addition("Car", senderNetID));
        if ((car == null)) {
            return;
        }
        CarBaseLogic logic = ((CarBaseLogic)(car.GetComponent(typeof(CarBaseLogic))));
        logic.control_FireNitro = true;
    }
}
