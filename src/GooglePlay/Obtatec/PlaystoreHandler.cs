/*
 * Connects the player to Google Play Games and moves the whole game state to and from one cloud
 * saved-game snapshot. In Awake the one surviving instance subscribes to the plugin's connection
 * and saved-game events, and it reconnects if an earlier successful login left a PlayerPrefs flag.
 * Saving gathers each game controller's state into a serializable GameState, binary-serializes it
 * and uploads it with a screenshot. Loading deserializes the snapshot, raises purchase counters to
 * at least the device values, pushes each section into its controller and reloads the main menu
 * scene. Connection results update a shared flag, two static events and the main menu GUI when one
 * is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Pattern;
using System.IO;
using System;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;

/// <summary>
/// Singleton that survives scene loads; other scripts reach it through instance.
/// </summary>
public class PlaystoreHandler : MonoBehaviour {
    /// <summary>
    /// Set by the first Awake; any later copy destroys itself.
    /// </summary>
    public static PlaystoreHandler  instance;
    public Texture2D saveTexture;
    [HideInInspector]
    public bool playstoreConnected;
    #region Saved Game Events
    [System.Serializable]
    private class GameState{
        public ShipController.ControlState shipcontrollerstate;
        public ShipController.LevelState[] levelstate; 
        public ShipController.InventoryState[] inventorystate = new ShipController.InventoryState[0];
        public BuildingController.BuildingState[] buildingstate = new BuildingController.BuildingState[0];
        public ShipController.HardpointState[] hardpointstate;
        public ShipController.SubSystemState[] subsystemstate;
        public StoryController.LevelState[] storylevelstate;
        public CosmeticController.CosmeticEquippedData[] cosmeticequipdatastate;
        public CosmeticController.CosmeticPurchaseData[] cosmeticpurchasedatastate;
        public LootboxController.LootboxEarnedLevelState[] lootboxearnedlevelstate;
        public LootboxController.LootboxState lootboxstate;
        public LootboxController.LootboxBonusState[] lootboxbonusstate;
        public LootboxController.LootboxCategoryState[] lootboxcategorystate;
        public EndlessController.ECSaveData endlessstate = new EndlessController.ECSaveData();
        public ChallengeController.ChallengeState[] challengeState = new ChallengeController.ChallengeState[0];
    }
    /// <summary>
    /// This field and the next three hold conflict state shared between ActionSavedGameConflict and
    /// the dialog callback it registers, so the callback can resolve the same conflict later.
    /// </summary>
    GP_Snapshot snapshot;
    GP_Snapshot conflictSnapshot;
    GP_Snapshot mResolvedSnapshot;
    GP_SnapshotConflict conres;

    /// <summary>
    /// Set only after the purchase checks finish without throwing; LoadGameState starts only when
    /// it is true.
    /// </summary>
    bool purchaseDataComplete;
    /// <summary>
    /// Reset before each load and set by any failing section in LoadGameState; while it is true the
    /// menu scene is not reloaded.
    /// </summary>
    bool erroredOutOnLoad = false;
    #endregion
    
    /// <summary>
    /// Duplicates are destroyed before binding, so the plugin events get a single set of handlers.
    /// The PlayerPrefs key written on a successful login triggers an automatic reconnect on later
    /// launches.
    /// </summary>
    void Awake(){
        if (instance == null){
            instance = this;
        }
        
        if (instance != this){
            Destroy(gameObject);
            return;
        } else {
            DontDestroyOnLoad(gameObject);
            //Bind to events
            GooglePlayConnection.ActionPlayerConnected += OnPlayerConnected;
            GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnected;
            GooglePlayConnection.ActionConnectionStateChanged += ActionConnectionStateChanged;
            GooglePlayConnection.ActionConnectionResultReceived += ActionConnectionResultReceived;
            GooglePlaySavedGamesManager.ActionNewGameSaveRequest += ActionNewGameSaveRequest;
            GooglePlaySavedGamesManager.ActionGameSaveLoaded += ActionGameSaveLoaded;
            GooglePlaySavedGamesManager.ActionConflict += ActionSavedGameConflict;
            GooglePlaySavedGamesManager.ActionGameSaveRemoved += ActionSavedGameRemoved;
            //Check prior Playstore login
            if( PlayerPrefs.HasKey("PlayerConnected") ){
                GooglePlayConnection.Instance.Connect();
            }
        }

    }

    /// <summary>
    /// Both events start with an empty delegate, so the handlers below can raise them without
    /// subscribers and without a null check.
    /// </summary>
    public static event Action ActionPlayerConnected = delegate {};
    public static event Action ActionPlayerDisconnected = delegate {};

    void ActionSavedGameRemoved (GP_DeleteSnapshotResult obj)
    {
    }

    /// <summary>
    /// Picks the snapshot with the later modification time and resolves the conflict with it at
    /// once; on a tie the first snapshot wins. It then asks the player through a dialog, and
    /// OnSpanshotLoadDialogComplete handles the answer.
    /// </summary>
    private void ActionSavedGameConflict (GP_SnapshotConflict result) {
        //Conflict detected
        Debug.Log("Conflict Detected: ");

        //Temporary variables to store the two conflicting snapshot
        snapshot = result.Snapshot;
        conflictSnapshot = result.ConflictingSnapshot;
        conres = result;
        mResolvedSnapshot = snapshot;

        // Example: timestamps 100 and 250 resolve to the conflicting snapshot; 250 and 250 keep
        // the first.
        if (snapshot.meta.LastModifiedTimestamp < conflictSnapshot.meta.LastModifiedTimestamp) {
            mResolvedSnapshot = conflictSnapshot;
        }
        result.Resolve(mResolvedSnapshot);

        AndroidDialog Dialog = AndroidDialog.Create("Save Game Conflict", "Cloud save appears to be newer, are you sure you want to overwrite?");
        Dialog.ActionComplete += OnSpanshotLoadDialogComplete;
    }

    /// <summary>
    /// A YES answer switches the choice to the conflicting snapshot; any other answer passes the
    /// choice made in ActionSavedGameConflict to Resolve again on the same conflict object.
    /// </summary>
    void OnSpanshotLoadDialogComplete(AndroidDialogResult res) {
        if (res == AndroidDialogResult.YES) {
            mResolvedSnapshot = conflictSnapshot;
        }
        conres.Resolve(mResolvedSnapshot);
    }

    /// <summary>
    /// Runs as a coroutine because the screenshot has to wait for the end of the frame.
    /// </summary>
    public void ActionNewGameSaveRequest() {
        StartCoroutine(SaveToCloud());
     }
     /// <summary>
     /// Loads the same fixed name that SaveToCloud writes to, so there is one cloud slot; the
     /// result arrives in ActionGameSaveLoaded.
     /// </summary>
     public void LoadGameSnapShot() {
        GooglePlaySavedGamesManager.Instance.LoadSpanshotByName("starlostsavegame");
     }

     /// <summary>
     /// Deserializes the snapshot, reconciles its purchase data with the device, then hands off to
     /// the LoadGameState coroutine. Each failure path opens the cloud failure panel and calls
     /// CloudFunctionFinished so the menu does not stay waiting.
     /// </summary>
     void ActionGameSaveLoaded(GP_SpanshotLoadResult obj) {
        if( obj.IsSucceeded ){
            GameState gs = ConvertGameState( obj.Snapshot.bytes );
            LootboxController lc = LootboxController.instance;
            // ConvertGameState returns null for empty, corrupt or wrongly typed bytes.
            if( gs == null){
                MainMenuGui mainmenu = FindObjectOfType<MainMenuGui>();
                mainmenu.OpenCloudFailurePanel("Problem loading save game. Save was blank! Try again maybe...");
                mainmenu.CloudFunctionFinished();
                return;
            }else{
                purchaseDataComplete = false;
                try{
                    // MergePurchaseData changes gs in place, so its return value is not needed. A
                    // null lootboxstate throws inside ValidPurchaseState and lands in the catch
                    // below.
                    if(!ValidPurchaseState(gs, obj.Snapshot)){
                        MergePurchaseData(gs);
                    }
                    purchaseDataComplete = true;
                }catch (Exception e){
                    MainMenuGui mainmenu = FindObjectOfType<MainMenuGui>();
                    mainmenu.OpenCloudFailurePanel("Problem loading purchase state...Error: " + e.ToString());
                    mainmenu.CloudFunctionFinished();
                }
                if(purchaseDataComplete){
                    erroredOutOnLoad = false;
                    StartCoroutine(LoadGameState(gs));
                }
            }
        }else{
            //Pop up open cloud save failure panel.
            MainMenuGui mainmenu = FindObjectOfType<MainMenuGui>();
            if( mainmenu != null ){
                    mainmenu.OpenCloudFailurePanel(string.Empty);
                    mainmenu.CloudFunctionFinished();
            }
        }
     }
     
    /// <summary>
    /// Applies the cloud state one controller group at a time in a fixed order, each group in its
    /// own try block. Ship, lootbox, story and cosmetic groups save their controller afterwards so
    /// the loaded data persists locally. A failing group shows a panel naming it and sets
    /// erroredOutOnLoad.
    /// </summary>
    private IEnumerator LoadGameState(GameState gs){
        // Yields until the end of the frame before touching any controller.
        yield return new WaitForEndOfFrame();

        ShipData sd = new ShipData();
        //Load For each controller
        try{
            if( gs.shipcontrollerstate != null ){
                sd.LoadShipState( gs.shipcontrollerstate );
            }
            if( gs.levelstate != null ){
                sd.LoadLevelState( gs.levelstate );
            }
            if( gs.hardpointstate != null ){
                sd.LoadHardpointState( gs.hardpointstate );
            }
            if( gs.subsystemstate != null ){
                sd.LoadSubsystemState( gs.subsystemstate );
            }
            if( gs.inventorystate != null){
                sd.LoadInventoryState( gs.inventorystate );
            }
            // Saves ship, level, hardpoint, subsystem and inventory data together once all five
            // are loaded.
            ShipController.control.Save();
        }catch{
            MainMenuGui mainmenu = FindObjectOfType<MainMenuGui>();
            mainmenu.OpenCloudFailurePanel("Problem loading ship, levels, hardpoints, subsystems or inventory...");
            mainmenu.CloudFunctionFinished();
            erroredOutOnLoad = true;
            StopCoroutine(LoadGameState(gs));
        }
        
        try{
            if( gs.lootboxbonusstate != null ){
                LootboxController.instance.LoadLootboxBonusState( gs.lootboxbonusstate );
            }
            if( gs.lootboxcategorystate != null ){
                LootboxController.instance.LoadLootboxCategoryState( gs.lootboxcategorystate );
            }
            if( gs.lootboxearnedlevelstate != null ){
                LootboxController.instance.LoadLootboxEarnedLevelState( gs.lootboxearnedlevelstate );
            }
            if( gs.lootboxstate != null ){
                LootboxController.instance.LoadLootboxState( gs.lootboxstate );
            }
            // Saves the lootbox controller once all four lootbox parts are loaded.
            LootboxController.instance.Save();
        }catch{
            MainMenuGui mainmenu = FindObjectOfType<MainMenuGui>();
            mainmenu.OpenCloudFailurePanel("Problem loading lootbox data...");
            mainmenu.CloudFunctionFinished();
            erroredOutOnLoad = true;
            StopCoroutine(LoadGameState(gs));
        }
        
        try{
            if( gs.storylevelstate != null ){
                StoryController.controller.LoadLevelState( gs.storylevelstate );
            }
            StoryController.controller.Save();
        }catch{
            MainMenuGui mainmenu = FindObjectOfType<MainMenuGui>();
            mainmenu.OpenCloudFailurePanel("Problem loading story level state...");
            mainmenu.CloudFunctionFinished();
            erroredOutOnLoad = true;
            StopCoroutine(LoadGameState(gs));
        }
        
        try{
            if( gs.cosmeticequipdatastate != null ){
                CosmeticController.instance.LoadCosmeticEquippedData( gs.cosmeticequipdatastate );
            }
            if( gs.cosmeticpurchasedatastate != null ){
                CosmeticController.instance.LoadCosmeticPurchaseData( gs.cosmeticpurchasedatastate );
            }
            CosmeticController.instance.Save();
        }catch{
            MainMenuGui mainmenu = FindObjectOfType<MainMenuGui>();
            mainmenu.OpenCloudFailurePanel("Problem loading cosmetics...");
            mainmenu.CloudFunctionFinished();
            erroredOutOnLoad = true;
            StopCoroutine(LoadGameState(gs));
        }
        
        try{
            if( gs.buildingstate != null ){
                // The only load call with an extra flag; the building, endless and challenge
                // groups call no Save here.
                BuildingController.instance.LoadBuildingState( gs.buildingstate, true);
            }
        }catch{
            MainMenuGui mainmenu = FindObjectOfType<MainMenuGui>();
            mainmenu.OpenCloudFailurePanel("Problem loading farm states...");
            mainmenu.CloudFunctionFinished();
            erroredOutOnLoad = true;
            StopCoroutine(LoadGameState(gs));
        }

        try{
            if( gs.endlessstate != null ){
                EndlessController.instance.LoadECState( gs.endlessstate );
            }
        }catch{
            MainMenuGui mainmenu = FindObjectOfType<MainMenuGui>();
            mainmenu.OpenCloudFailurePanel("Problem loading endless data...");
            mainmenu.CloudFunctionFinished();
            erroredOutOnLoad = true;
            StopCoroutine(LoadGameState(gs));
        }

        try{
            if( gs.challengeState != null ){
                ChallengeController.instance.LoadChallengeState( gs.challengeState );
            }
        }catch{
            MainMenuGui mainmenu = FindObjectOfType<MainMenuGui>();
            mainmenu.OpenCloudFailurePanel("Problem loading challenge data...");
            mainmenu.CloudFunctionFinished();
            erroredOutOnLoad = true;
            StopCoroutine(LoadGameState(gs));
        }

        //Load default scene
        if( !erroredOutOnLoad ){
            DestroyImmediate(FindObjectOfType<MainMenuGui>().gameObject);
            SceneManager.LoadScene("MainMenu3", LoadSceneMode.Single);
        }
    }

    /// <summary>
    /// True only when every cloud purchase and loot box counter is at least the device value, the
    /// snapshot is no older than playedGameTime, and the cloud respawn core total is strictly
    /// greater than the device total. Example: cloud onemillionrupack 2 against 3 bought on the
    /// device gives false, so the caller merges; equal respawn totals such as 5 and 5 also give
    /// false.
    /// </summary>
    private bool ValidPurchaseState( GameState gs, GP_Snapshot obj) {
        bool valid = false;

        LootboxController lc = LootboxController.instance;
        // gs is checked for null, but lootboxstate is not, so a missing lootboxstate throws here.
        if( gs != null &&
            gs.lootboxstate.fivemillionrupack >= lc.FiveMillionRUPacksBought() &&
            gs.lootboxstate.onemillionrupack >= lc.OneMillionRUPacksBought() &&
            gs.lootboxstate.tenmillionrupack >= lc.TenMillionRUPacksBought() &&
            gs.lootboxstate.twentymillionrupack >= lc.TwentyMillionRUPacksBought() &&
            gs.lootboxstate.fiftymillionrupack >= lc.FiftyMillionRUPacksBought() &&
            gs.lootboxstate.lootboxPremiumOpened + gs.lootboxstate.lootBoxPremiumToOpen >= lc.TotalPremiumBoxes() &&
            gs.lootboxstate.lootboxPremiumOpened >= lc.PremiumLootBoxesOpened() &&
            gs.lootboxstate.lootboxFreeOpened + gs.lootboxstate.lootBoxFreeToOpen >= lc.TotalFreeLootboxes() &&
            gs.lootboxstate.lootboxFreeOpened >= lc.FreeLootBoxesOpened() &&
            obj.meta.LastModifiedTimestamp >= ShipController.control.playedGameTime &&
            gs.lootboxstate.respawncoreused >= lc.RespawnCoresUsed &&
            gs.lootboxstate.respawncorepurchased >= lc.RespawnCoresPurchased &&
            (gs.lootboxstate.respawncoreactive + gs.lootboxstate.respawncore + gs.lootboxstate.respawncoreused) > (lc.RespawnCoresUsed + lc.RespawnCores + lc.RespawnCoresActive)
        ){
            valid = true;
        }

        return valid;
    }

    /// <summary>
    /// Raises the cloud counters so nothing bought or earned on the device is lost. It mutates gs
    /// in place and returns the same object.
    /// </summary>
    private GameState MergePurchaseData( GameState gs ) {
        LootboxController lc = LootboxController.instance;
        // Each pack count becomes the larger of the cloud and device values.
        if( lc.OneMillionRUPacksBought() > gs.lootboxstate.onemillionrupack){
            gs.lootboxstate.onemillionrupack = lc.OneMillionRUPacksBought();
        }
        if( lc.FiveMillionRUPacksBought() > gs.lootboxstate.fivemillionrupack){
            gs.lootboxstate.fivemillionrupack = lc.FiveMillionRUPacksBought();
        }
        if( lc.TenMillionRUPacksBought() > gs.lootboxstate.tenmillionrupack){
            gs.lootboxstate.tenmillionrupack = lc.TenMillionRUPacksBought();
        }
        if( lc.TwentyMillionRUPacksBought() > gs.lootboxstate.twentymillionrupack){
            gs.lootboxstate.twentymillionrupack = lc.TwentyMillionRUPacksBought();
        }
        if( lc.FiftyMillionRUPacksBought() > gs.lootboxstate.fiftymillionrupack){
            gs.lootboxstate.fiftymillionrupack = lc.FiftyMillionRUPacksBought();
        }

        bool newLootboxState = false;
        // Replaced when the device has more premium boxes in total, or at least as many with more
        // opened. Example: device total 10 with 6 opened; cloud 4 opened plus 3 to open is 7, so
        // toOpen becomes 10 - 6 = 4 and opened becomes 6.
        if( lc.TotalPremiumBoxes() > (gs.lootboxstate.lootboxPremiumOpened + gs.lootboxstate.lootBoxPremiumToOpen) ||
            ( lc.TotalPremiumBoxes() >= (gs.lootboxstate.lootboxPremiumOpened + gs.lootboxstate.lootBoxPremiumToOpen) && lc.PremiumLootBoxesOpened() > gs.lootboxstate.lootboxPremiumOpened) ){
            gs.lootboxstate.lootBoxPremiumToOpen = lc.TotalPremiumBoxes() - lc.PremiumLootBoxesOpened();
            gs.lootboxstate.lootboxPremiumOpened = lc.PremiumLootBoxesOpened();
            newLootboxState = true;
        }
        // Free boxes are replaced only when the device total is strictly larger; more opened boxes
        // alone do not trigger it.
        if( lc.TotalFreeLootboxes() > (gs.lootboxstate.lootboxFreeOpened + gs.lootboxstate.lootBoxFreeToOpen) ){
            gs.lootboxstate.lootBoxFreeToOpen = lc.TotalFreeLootboxes() - lc.FreeLootBoxesOpened();
            gs.lootboxstate.lootboxFreeOpened = lc.FreeLootBoxesOpened();
            newLootboxState = true;
        }

        // Compares the sums of available, used and active cores. Active keeps the cloud value, so
        // any extra device active cores are added to available to keep the device total. Example:
        // device 2, 1, 3 (sum 6) against cloud 1, 1, 1 (sum 3) gives available 2 + (3 - 1) = 4,
        // used 1, active 1, sum 6.
        if( (lc.RespawnCores +lc.RespawnCoresUsed +lc.RespawnCoresActive) > (gs.lootboxstate.respawncore +gs.lootboxstate.respawncoreused +gs.lootboxstate.respawncoreactive) ){
            gs.lootboxstate.respawncore = lc.RespawnCores;
            gs.lootboxstate.respawncoreused = lc.RespawnCoresUsed;
                if(gs.lootboxstate.respawncoreactive < lc.RespawnCoresActive){
                    gs.lootboxstate.respawncore += (lc.RespawnCoresActive -gs.lootboxstate.respawncoreactive);
                }
        }

        // When box counts came from the device, loot box progress, points and the bonus,
        // earned-level and category arrays are also taken from the device so they stay consistent
        // with those counts.
        if( newLootboxState ){
            LootboxController.LootboxState currState = LootboxController.instance.CurrentLootboxState();
            LootboxController.LootboxBonusState[] bonusState = LootboxController.instance.CurrentLootboxBonusState();
            LootboxController.LootboxEarnedLevelState[] earnedState = LootboxController.instance.CurrentLootboxEarnedLevelState();
            LootboxController.LootboxCategoryState[] categoryState = LootboxController.instance.CurrentLootboxCategoryState();

            gs.lootboxstate.elitelootboxesopened = currState.elitelootboxesopened;
            gs.lootboxstate.lootboxFreeAwarded = currState.lootboxFreeAwarded;
            gs.lootboxstate.lootboxPoints = currState.lootboxPoints;
            gs.lootboxbonusstate = bonusState;
            gs.lootboxearnedlevelstate = earnedState;
            gs.lootboxcategorystate = categoryState;
        }

        return gs;
    }
     
     /// <summary>
     /// Any exception, from null or malformed bytes or from a cast to the wrong type, yields null
     /// for the caller to report.
     /// </summary>
     private GameState ConvertGameState(byte [] data){
        GameState gs = null;
        try{
            gs = (GameState)ByteArrayToObject(data);
        }catch(System.Exception){
            //yep... just don't do anything and return null
        }
        return gs;
     } 
    #region Playstore Events
    /// <summary>
    /// CONNECTING leaves playstoreConnected unchanged, so the event and menu call below follow the
    /// last known state. CloudFunctionFinished is called for every state.
    /// </summary>
    void ActionConnectionStateChanged(GPConnectionState obj) {
     
         switch(obj) {
         case GPConnectionState.STATE_CONNECTED:
             PlaystoreHandler.instance.playstoreConnected = true;
             break;
         case GPConnectionState.STATE_CONNECTING:
             break;
         case GPConnectionState.STATE_DISCONNECTED:
             PlaystoreHandler.instance.playstoreConnected = false;
             break;
         case GPConnectionState.STATE_UNCONFIGURED:
             PlaystoreHandler.instance.playstoreConnected = false;
             break;
         }
         MainMenuGui mainmenu = FindObjectOfType<MainMenuGui>();
         if( mainmenu != null ){
            mainmenu.CloudFunctionFinished();
         }
         if( PlaystoreHandler.instance.playstoreConnected ) {
             ActionPlayerConnected ();
             if( mainmenu != null ){
                mainmenu.PlayerLoggedIn();
             }
         }else{
             ActionPlayerDisconnected ();
             if( mainmenu != null ){
                mainmenu.PlayerLoggedOut();
             }
         }
     }
     
     /// <summary>
     /// Deleting the key stops Awake from reconnecting automatically on the next launch.
     /// </summary>
     void OnPlayerDisconnected() {
         SA_StatusBar.text =  "Player Disconnected";
         PlayerPrefs.DeleteKey("PlayerConnected");
         ActionPlayerDisconnected ();
         PlayerPrefs.Save();
         MainMenuGui mainmenu = FindObjectOfType<MainMenuGui>();
         if( mainmenu != null ){
            mainmenu.PlayerLoggedOut();
         }
     }
     
     /// <summary>
     /// Raises the static event, sets the flag and updates the menu when one is loaded.
     /// </summary>
     void OnPlayerConnected() {
         ActionPlayerConnected ();
         PlaystoreHandler.instance.playstoreConnected = true;
         
         MainMenuGui mainmenu = FindObjectOfType<MainMenuGui>();
         if( mainmenu != null ){
            mainmenu.PlayerLoggedIn();
         }
     }

    /// <summary>
    /// Success stores the PlayerPrefs key that makes Awake reconnect on the next launch and
    /// initializes leaderboards. Failure removes the key and shows a login failure panel built from
    /// the result code.
    /// </summary>
    void ActionConnectionResultReceived(GooglePlayConnectionResult result) {
        MainMenuGui mainmenu = FindObjectOfType<MainMenuGui>();
        if(result.IsSuccess) {
            Debug.Log("Connected!");
            if(!PlayerPrefs.HasKey("PlayerConnected")){
                PlayerPrefs.SetString("PlayerConnected","yes");
                PlayerPrefs.Save();
            }
            PlaystoreHandler.instance.playstoreConnected = true;
            ActionPlayerConnected (); 
            if( mainmenu != null ){
                mainmenu.PlayerLoggedIn();
            }
            //May not happen in time for on button pressed but is proper spot for leaderboard init
            if( LeaderboardController.instance != null ){
                LeaderboardController.instance.Initialize();
            }
            
        } else {
            PlaystoreHandler.instance.playstoreConnected = false;
            Debug.Log("Cnnection failed with code: " + result.code.ToString());
            PlayerPrefs.DeleteKey("PlayerConnected");
            PlayerPrefs.Save();
            ActionPlayerDisconnected();
            if( mainmenu != null ){
                // Rich text that shows the code name in a smaller size. Example: RESULT_TIMEOUT
                // produces "Login failed!\n<size=-10>Error: 'Timeout'</size>"; codes without a
                // case show their numeric value.
                string errorstring = "Login failed!\n<size=-10>Error: ";
                switch(result.code){
                    case GP_ConnectionResultCode.RESULT_CANCELED:
                        errorstring += "'Cancelled'";
                        break;
                    case GP_ConnectionResultCode.RESULT_DATE_INVALID:
                        errorstring += "'Date invalid'";
                        break;
                    case GP_ConnectionResultCode.RESULT_DEVELOPER_ERROR:
                        errorstring += "'Developer error'";
                        break;
                    case GP_ConnectionResultCode.RESULT_EXTERNAL_STORAGE_REQUIRED:
                        errorstring += "'External storage required'";
                        break;
                    case GP_ConnectionResultCode.RESULT_INTERNAL_ERROR:
                        errorstring += "'Internal error'";
                        break;
                    case GP_ConnectionResultCode.RESULT_INTERRUPTED:
                        errorstring += "'Interrupted'";
                        break;
                    case GP_ConnectionResultCode.RESULT_INVALID_ACCOUNT:
                        errorstring += "'Invalid account'";
                        break;
                    case GP_ConnectionResultCode.RESULT_LICENSE_CHECK_FAILED:
                        errorstring += "'License check failed'";
                        break;
                    case GP_ConnectionResultCode.RESULT_NETWORK_ERROR:
                        errorstring += "'Network error'";
                        break;
                    case GP_ConnectionResultCode.RESULT_RESOLUTION_REQUIRED:
                        errorstring += "'Resolution required'";
                        break;
                    case GP_ConnectionResultCode.RESULT_SERVICE_DISABLED:
                        errorstring += "'Service disabled'";
                        break;
                    case GP_ConnectionResultCode.RESULT_SERVICE_INVALID:
                        errorstring += "'Service invalid'";
                        break;
                    case GP_ConnectionResultCode.RESULT_SERVICE_MISSING:
                        errorstring += "'Service missing'";
                        break;
                    case GP_ConnectionResultCode.RESULT_SERVICE_VERSION_UPDATE_REQUIRED:
                        errorstring += "'Service version update required'";
                        break;
                    case GP_ConnectionResultCode.RESULT_SIGN_IN_REQUIRED:
                        errorstring += "'Sign in required'";
                        break;
                    case GP_ConnectionResultCode.RESULT_SUCCESS:
                        errorstring += "Actually it says success";
                        break;
                    case GP_ConnectionResultCode.RESULT_TIMEOUT:
                        errorstring += "'Timeout'";
                        break;
                    default:
                        errorstring += "'Unknown error (Error number: " + result.code + ")'";
                        break;
                }
                errorstring += "</size>";
                mainmenu.PlayerLoggedOut();
                mainmenu.OpenLoginFailurePanel(errorstring);
            }
        }
    }
    #endregion
    
    /// <summary>
    /// Works as a toggle. When connected it clears the default account; otherwise it starts a
    /// connection and activates the menu's cloud blocker, and the connection callbacks later call
    /// CloudFunctionFinished.
    /// </summary>
    public void ConnectButtonPress(){
        Debug.Log("GooglePlayManager State  -> "  +  GooglePlayConnection.State.ToString());
        
        if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {
            GooglePlusAPI.Instance.ClearDefaultAccount();
        } else {
            GooglePlayConnection.Instance.Connect();
            MainMenuGui mainmenu = FindObjectOfType<MainMenuGui>();
            if( mainmenu != null ){
                mainmenu.cloudFunctionBlocker.SetActive(true);
            }
        }
    }
    
    /// <summary>
    /// Reads the plugin's live state rather than playstoreConnected.
    /// </summary>
    public bool LoggedIn(){
        if(GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED){
            return true;
        }else{
            return false;
        }
    }
    
    /// <summary>
    /// True when a successful login has been recorded and no disconnect or failed connection has
    /// cleared it since.
    /// </summary>
    public bool PriorLogin(){
        if(PlayerPrefs.HasKey("PlayerConnected")){
            return true;
        }else{
            return false;
        }
    }
    #region Save
    /// <summary>
    /// Waits for the end of the frame because ReadPixels copies from the rendered frame. Collects
    /// every controller's state, serializes it and writes it with a full-screen screenshot to the
    /// single named snapshot.
    /// </summary>
    IEnumerator SaveToCloud(){
        yield return new WaitForEndOfFrame();
        
        //Store all your different states in this object
        GameState gs = new GameState();
        
        //Assign states
        gs.shipcontrollerstate = ShipController.control.ShipState();
        gs.levelstate = ShipController.control.CurrentLevelState();
        gs.hardpointstate = ShipController.control.CurrentHardpointState();
        gs.subsystemstate = ShipController.control.CurrentSubSystemState();
        gs.storylevelstate = StoryController.controller.CurrentLevelState();
        gs.cosmeticequipdatastate = CosmeticController.instance.CurrentCosmeticEquippedData();
        gs.cosmeticpurchasedatastate = CosmeticController.instance.CurrentCosmeticPurchaseData();
        gs.lootboxearnedlevelstate = LootboxController.instance.CurrentLootboxEarnedLevelState();
        gs.lootboxstate = LootboxController.instance.CurrentLootboxState();
        gs.lootboxbonusstate = LootboxController.instance.CurrentLootboxBonusState();
        gs.lootboxcategorystate = LootboxController.instance.CurrentLootboxCategoryState();
        gs.inventorystate = ShipController.control.CurrentInventoryState();
        gs.buildingstate = BuildingController.instance.CurrentBuildingState();
        gs.endlessstate = EndlessController.instance.GetSaveData();
        gs.challengeState = ChallengeController.instance.CurrentChallengeState();
        
        int width = Screen.width;
        int height = Screen.height;
        // RGB24 with no mipmaps, sized to the current screen.
        Texture2D Screenshot = new Texture2D(width, height, TextureFormat.RGB24, false);
        Screenshot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        Screenshot.Apply();
        
        
        // One-shot subscription; ActionGameSaveResult removes itself, so repeated saves do not
        // stack handlers.
        GooglePlaySavedGamesManager.ActionGameSaveResult += ActionGameSaveResult;
        // The description records the local time; the last argument passes the played time taken
        // from the ship state.
        GooglePlaySavedGamesManager.Instance.CreateNewSnapshot("starlostsavegame", "Modified data at: " + DateTime.Now.ToString("MM/dd/yyyy H:mm:ss"), Screenshot, ObjectToByteArray( gs ), gs.shipcontrollerstate.timeSpentPlayingGame);
        // The texture is destroyed as soon as the call returns.
        Destroy(Screenshot);
    }
    
    public void ShowSavedGamesUI() {
        // Caps how many saves the plugin's saved games screen lists.
        int maxNumberOfSavedGamesToShow = 5;
        GooglePlaySavedGamesManager.Instance.ShowSavedGamesUI("See My Saves", maxNumberOfSavedGamesToShow, true, true);
    }
    #endregion        
    
     /// <summary>
     /// Reports the outcome in the menu when one is loaded, or otherwise with a native Android
     /// message.
     /// </summary>
     void ActionGameSaveResult(GP_SpanshotLoadResult result) {
        
        GooglePlaySavedGamesManager.ActionGameSaveResult -= ActionGameSaveResult;
        
        MainMenuGui mainmenu = FindObjectOfType<MainMenuGui>();
        
        if(result.IsSucceeded) {
            if( mainmenu != null ){
                mainmenu.OpenCloudSuccessPanel();
            }else{
                AndroidMessage.Create("Save Created", "Successful");
            }
        } else {
            if( mainmenu != null ){
                mainmenu.OpenCloudFailurePanel(string.Empty);
            }else{
                AndroidMessage.Create("There was an issue", "Error: " + result.Message);
            }
        }
        
        if( mainmenu != null ){
            mainmenu.CloudFunctionFinished();
        }
     }
     

     
    public IEnumerator LoadFromCloud(){
        yield return new WaitForEndOfFrame();
    }
    
    /// <summary>
    /// Produces the binary form of a serializable object, or null for null; ByteArrayToObject reads
    /// it back.
    /// </summary>
    byte[] ObjectToByteArray(object obj){
        if(obj == null){
            return null;
        }
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, obj);
        return ms.ToArray();
    }
    /// <summary>
    /// Copies the bytes into a stream and rewinds to the start before deserializing; a null array
    /// throws, and ConvertGameState turns that into null.
    /// </summary>
    object ByteArrayToObject(byte[] arrBytes){
        MemoryStream memStream = new MemoryStream();
        BinaryFormatter binForm = new BinaryFormatter();
        memStream.Write(arrBytes, 0, arrBytes.Length);
        memStream.Seek(0, SeekOrigin.Begin);
        object obj = (object) binForm.Deserialize(memStream);
        return obj;
    }

}
