/*
 * Tests the mothership hub scene: buying research with RU, fitting weapons from storage, selling
 * or storing them, buying and taking warps, the loadout panel and the cosmetics store. Each test
 * loads the hub through LevelWorld.Mothership, sometimes with a callback that changes the save
 * first. It then drives the UI through Tap, which clicks a control and steps one frame so the
 * handler's effects can be read. RU balances are captured before an action and checked against
 * exact prices afterwards. Some tests call a handler directly to show that a disabled button's
 * action still changes nothing.
 */
using SA.AndroidNative.Firebase;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 3: the mothership hub: research bought with RU (ResearchItem), weapons fitted from storage
    /// (WeaponSelect), sold (HardpointInfo), and warps to a sector (WarpLocationPanel), launched from the hub (logged).</summary>
    public class MothershipTests : EngineTest
    {
        /// <summary>
        /// Reads ShipController.control on each access, so it always follows the controller the
        /// current scene holds.
        /// </summary>
        static ShipController Ship { get { return ShipController.control; } }

        /// <summary>
        /// Asserts that the click was handled, then steps one frame so the click's effects are
        /// visible to the next assert.
        /// </summary>
        static void Tap(Component c) { Assert.True(EventSystem.Click(c.gameObject)); EngineHost.Step(); }

        /// <summary>
        /// Same as the Component overload, for targets that are already GameObjects.
        /// </summary>
        static void Tap(GameObject go) { Assert.True(EventSystem.Click(go)); EngineHost.Step(); }

        /// <summary>
        /// Resolves the scene's upgrade point for a system and level to its Button, so it can be
        /// tapped.
        /// </summary>
        static Button UpgradeButton(SystemUpgradeType type, int level)
        {
            return MothershipScene.UpgradePoint(type, level).GetComponent<Button>();
        }

        [Fact]
        public void MothershipHub()
        {
            LevelWorld.Mothership();
            Assert.Equal("Mothership", SceneManager.GetActiveScene().name);
            // Captured after loading so the price can be checked as a difference.
            long ru = Ship.Resources;

            Tap(MothershipScene.UpgradeButton);
            Tap(UpgradeButton(SystemUpgradeType.Hull, 1));
            ResearchItem research = MothershipScene.Research;
            Assert.True(research.gameObject.activeInHierarchy);
            Assert.Equal("RESEARCH", research.researchText.text);
            Assert.True(research.researchButton.interactable);

            Tap(research.researchButton);
            // Hull level 1 costs 5000 RU.
            Assert.Equal(ru - 5000, Ship.Resources);
            Assert.Equal(1, Ship.hullLevel);
            Assert.True(Ship.UpgradeBought(SystemUpgradeType.Hull, 1));
            Assert.False(research.researchButton.gameObject.activeSelf);
            Assert.True(research.researchCompleteMessage.activeSelf);
            // the hull upgrade counts from the next calculation on
            Ship.ClearUpgradeCalculations();
            // The upgrade adds 1000 health on top of baseHealth.
            Assert.Equal(Ship.baseHealth + 1000f, Ship.ShipHealth());
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ResearchWaitsForItsRequirementsAndEnoughRU()
        {
            LevelWorld.Mothership();
            ResearchItem research = MothershipScene.Research;
            Tap(MothershipScene.UpgradeButton);

            // hull 2 needs hull 1: locked
            Tap(UpgradeButton(SystemUpgradeType.Hull, 2));
            Assert.False(research.researchButton.interactable);
            Assert.Equal("LOCKED", research.researchText.text);
            long ru = Ship.Resources;
            // Called directly to get round the disabled button; the requirement check inside still
            // stops the purchase.
            research.PurchaseUpgrade();
            Assert.Equal(ru, Ship.Resources);
            Assert.Equal(0, Ship.hullLevel);

            // Meets hull 2's requirement by setting the level rather than buying it.
            Ship.hullLevel = 1;
            // not enough RU: the button shows the store colour and a press opens the cannot-afford panel
            Ship.Resources = 1000;
            // Tapped again so the panel rereads the new hull level and RU.
            Tap(UpgradeButton(SystemUpgradeType.Hull, 2));
            Assert.True(research.researchButton.interactable);
            Assert.Equal(research.storeColor, research.researchButton.GetComponent<Image>().color);
            Tap(research.researchButton);
            Assert.True(MothershipScene.GUI.panelCannotAfford.activeSelf);
            Assert.Equal(1000, Ship.Resources);
            Assert.Equal(1, Ship.hullLevel);

            // with the RU it goes through
            Ship.Resources = 50000;
            Tap(research.researchButton);
            // 50000 down to 30000, so hull level 2 costs 20000 RU.
            Assert.Equal(30000, Ship.Resources);
            Assert.Equal(2, Ship.hullLevel);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void FittingAStoredWeaponPutsTheFittedOneIntoStorage()
        {
            LevelWorld.Mothership(() =>
            {
                // The callback stocks storage with a missile and a mining drone while the hub
                // loads.
                InventoryController.AddInventoryItem(WeaponType.Missile1);
                InventoryController.AddInventoryItem(WeaponType.MiningDrone1);
            });
            HardpointData point = Ship.GetHardpointData(GameData.HardpointTags[0]);
            // The first hardpoint starts with a Laser1 fitted.
            Assert.Equal(WeaponType.Laser1, point.currentWeaponType);

            MothershipScene.GUI.OpenPanelHardpointSelectPanel(point.location);
            EngineHost.Step();
            InventoryTab[] tabs = MothershipScene.WeaponSelect.tabHolder.GetComponentsInChildren<InventoryTab>();
            // a drone is no weapon for a turret hardpoint
            Assert.Single(tabs);
            // Only the missile is listed for this hardpoint.
            Assert.Equal(WeaponType.Missile1, tabs[0].weaponType);

            Tap(tabs[0].button);
            Assert.Equal(WeaponType.Missile1, point.currentWeaponType);
            Assert.Equal(0, InventoryController.GetInventoryQuantity(WeaponType.Missile1));
            // Fitting is a swap: the missile leaves storage and the laser it replaces goes in.
            Assert.Equal(1, InventoryController.GetInventoryQuantity(WeaponType.Laser1));
            Assert.True(MothershipScene.HardpointInfo.gameObject.activeSelf);

            // the drone bay lists the drone only
            HardpointData bay = Ship.GetHardpointData(GameData.DroneHardpointTag);
            MothershipScene.GUI.OpenPanelHardpointSelectPanel(bay.location);
            // Two frames here, rather than one, before the tabs are read.
            EngineHost.Run(2);
            tabs = MothershipScene.WeaponSelect.tabHolder.GetComponentsInChildren<InventoryTab>();
            Assert.Single(tabs);
            Assert.Equal(WeaponType.MiningDrone1, tabs[0].weaponType);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void SellingAWeaponPaysItsSalePriceWhichIsNotMined()
        {
            LevelWorld.Mothership();
            HardpointData point = Ship.GetHardpointData(GameData.HardpointTags[0]);
            long ru = Ship.Resources, mined = Ship.totalResourcesMine;
            Tap(MothershipScene.HardpointPoint(point.location));
            HardpointInfo info = MothershipScene.HardpointInfo;
            Assert.True(info.gameObject.activeSelf);

            Tap(info.reclaimButton);
            Assert.True(info.weaponSaleConfirmation.activeSelf);
            Tap(MothershipScene.SellButton);
            // The sale adds the Laser1 sellCost to the RU, while totalResourcesMine stays the
            // same, so a sale does not count as mined RU.
            Assert.Equal(ru + Ship.GetWeaponUpgradeData(WeaponType.Laser1).sellCost, Ship.Resources);
            Assert.Equal(mined, Ship.totalResourcesMine);
            Assert.Equal(WeaponType.Nothing, point.currentWeaponType);
            Assert.Equal(0, InventoryController.GetInventoryQuantity(WeaponType.Laser1));
            // An emptied hardpoint goes straight on to the weapon select panel.
            Assert.True(MothershipScene.WeaponSelect.gameObject.activeSelf);

            // storing instead keeps the weapon and pays nothing
            HardpointData mining = Ship.GetHardpointData(GameData.HardpointTags[1]);
            ru = Ship.Resources;
            Tap(MothershipScene.HardpointPoint(mining.location));
            Tap(info.reclaimButton);
            Tap(MothershipScene.StoreWeaponButton);
            Assert.Equal(ru, Ship.Resources);
            Assert.Equal(WeaponType.Nothing, mining.currentWeaponType);
            Assert.Equal(1, InventoryController.GetInventoryQuantity(WeaponType.MiningLaser1));

            // fitted back from storage, the hardpoint then opens its info panel, not the select panel
            Tap(MothershipScene.WeaponSelect.tabHolder.GetComponentInChildren<InventoryTab>().button);
            Assert.Equal(WeaponType.MiningLaser1, mining.currentWeaponType);
            MothershipScene.GUI.ClosePanel();
            // One second of frames lets the panels finish closing before the hardpoint is tapped
            // again.
            EngineHost.Run(Frames(1f));
            Assert.False(info.gameObject.activeSelf);
            Tap(MothershipScene.HardpointPoint(mining.location));
            Assert.True(info.gameObject.activeSelf);
            Assert.False(MothershipScene.WeaponSelect.gameObject.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void WarpBuysTheWayToANewSectorThenLaunchesIntoTheCurrentOne()
        {
            // level one finished unlocked level two (as the story's UnlockNextLevel does)
            LevelWorld.Mothership(() => Ship.FindLevelDataByTag(GameData.LevelTwoTag).unlocked = true);
            WarpLocationPanel warp = MothershipScene.WarpPanel;
            Tap(MothershipScene.MapButton);

            // here already: nothing to warp to
            Tap(MothershipScene.DestinationPoint(GameData.LevelOneTag));
            // The current sector shows this text and cannot be warped to.
            Assert.Equal("YOU ARE HERE", warp.warpText.text);
            Assert.False(warp.warpButton.interactable);

            Tap(MothershipScene.DestinationPoint(GameData.LevelTwoTag));
            Assert.Equal("PURCHASE WARP", warp.warpText.text);
            Assert.True(warp.warpButton.interactable);

            // short of RU: the cannot-afford panel, nothing bought
            Ship.Resources = 10000;
            Tap(warp.warpButton);
            Assert.True(MothershipScene.GUI.panelCannotAfford.activeSelf);
            Assert.False(Ship.FindLevelDataByTag(GameData.LevelTwoTag).purchased);
            Assert.Equal(GameData.LevelOneTag, Ship.currentLevel);

            Ship.Resources = 30000;
            Tap(warp.warpButton);
            // 30000 down to 5000, so this warp costs 25000 RU; buying it also moves currentLevel.
            Assert.Equal(5000, Ship.Resources);
            Assert.True(Ship.FindLevelDataByTag(GameData.LevelTwoTag).purchased);
            Assert.Equal(GameData.LevelTwoTag, Ship.currentLevel);
            Assert.Equal("YOU ARE HERE", warp.warpText.text);

            // back to the first sector: bought long ago, the warp is free; launch goes there
            Tap(MothershipScene.DestinationPoint(GameData.LevelOneTag));
            // A purchased sector shows WARP, and warping there leaves the RU at 5000.
            Assert.Equal("WARP", warp.warpText.text);
            Tap(warp.warpButton);
            Assert.Equal(GameData.LevelOneTag, Ship.currentLevel);
            Assert.Equal(5000, Ship.Resources);
            MothershipScene.GUI.ClosePanel();
            Tap(MothershipScene.LaunchButton);
            // Launching logs a PlayerStartsLevel analytics event whose CurrentLevel is the sector
            // the ship is in.
            Assert.Contains(Analytics.Events, e => e.name == "PlayerStartsLevel" && (string)e.parameters["CurrentLevel"] == GameData.LevelOneTag);
            // Up to 30 frames are allowed for the level scene to become active.
            Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == LevelScene.SceneName, 30));
            Assert.False(Ship.isMainMenu);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void AClosedLoadoutShowsTheChangedFitAndBuysWhatIsMissing()
        {
            LevelWorld.Mothership();
            GameObject panel = MothershipScene.GUI.panelLoadout;
            // includeInactive is true because the loadout panel is still hidden at this point.
            LoadoutSubPanel loadout = panel.GetComponentsInChildren<LoadoutSubPanel>(true)[0];
            Tap(MothershipScene.LoadoutButton);
            Tap(loadout.overwriteButton.GetComponentInChildren<Button>());
            // The overwrite saves the current fit; 1.2 seconds of frames let the status text
            // update to the active string.
            EngineHost.Run(Frames(1.2f));
            Assert.Equal(loadout.statusActiveString, loadout.statusText.text);
            // closed, it leaves with its exit clip
            Tap(panel.transform.Find("CancelButton").gameObject);
            EngineHost.Run(Frames(0.6f));
            Assert.False(panel.activeSelf);

            // the fit changes: the first hardpoint's weapon is sold
            HardpointData point = Ship.GetHardpointData(GameData.HardpointTags[0]);
            Tap(MothershipScene.HardpointPoint(point.location));
            Tap(MothershipScene.HardpointInfo.reclaimButton);
            Tap(MothershipScene.SellButton);
            // RU are read after the sale so the buy below can be seen to spend some.
            long ru = Ship.Resources;

            Tap(MothershipScene.LoadoutButton);
            EngineHost.Run(Frames(0.6f));
            Assert.True(panel.activeSelf);
            // With the first hardpoint empty, the saved loadout no longer matches and shows as
            // incomplete.
            Assert.Equal(loadout.statusIncompleteString, loadout.statusText.text);
            Tap(loadout.BuyWeapon.GetComponentInChildren<Button>());
            // Buying refits the missing Laser1 and closes the panel.
            Assert.Equal(WeaponType.Laser1, point.currentWeaponType);
            Assert.True(Ship.Resources < ru);
            EngineHost.Run(Frames(0.6f));
            Assert.False(panel.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheLoadoutsInsufficientFundsPopupCloses()
        {
            LevelWorld.Mothership();
            LoadoutSubPanel loadout = MothershipScene.GUI.panelLoadout.GetComponentsInChildren<LoadoutSubPanel>(true)[0];
            Tap(MothershipScene.LoadoutButton);
            // a new player's RU fall short of the preset loadout's weapons
            Tap(loadout.BuyWeaponNoRU.GetComponentInChildren<Button>());
            Assert.True(loadout.insufficientFundsPopup.activeSelf);
            // Closing the popup leaves the loadout panel open underneath.
            Tap(loadout.insufficientFundsPopup.transform.Find("CloseButton").gameObject);
            Assert.False(loadout.insufficientFundsPopup.activeSelf);
            Assert.True(MothershipScene.GUI.panelLoadout.activeSelf);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void TheCustomizeScreenSaysWhenTheRUAreShort()
        {
            LevelWorld.Mothership();
            Tap(MothershipScene.CustomizeButton);
            Tap(MothershipScene.Cosmetics.cosmeticButtonSkins);
            EngineHost.Run(Frames(0.5f));
            // The crimson skin is picked by itemTag from the list the skins tab fills.
            CosmeticGUIItem crimson = System.Array.Find(MothershipScene.Cosmetics.cosmeticList.GetComponentsInChildren<CosmeticGUIItem>(), i => i.itemTag == "skin_crimson");
            Tap(crimson);
            Tap(MothershipScene.CosmeticPreview.buyUsingRUButton);
            Assert.True(MothershipScene.GUI.panelCannotAfford.activeInHierarchy);
            // The cannot-afford panel shows and the skin is not added.
            Assert.Equal(0, CosmeticController.instance.quantityByTag("skin_crimson"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void LockedSectorCannotBeWarpedTo()
        {
            LevelWorld.Mothership();
            WarpLocationPanel warp = MothershipScene.WarpPanel;
            Tap(MothershipScene.MapButton);
            Tap(MothershipScene.DestinationPoint(GameData.LevelTwoTag));
            // Without the unlock, level two shows as locked.
            Assert.Equal("LOCKED", warp.warpText.text);
            Assert.False(warp.warpButton.interactable);
            long ru = Ship.Resources;
            // Called directly to get round the disabled button; neither the RU nor the current
            // sector change.
            warp.WarpNow();
            Assert.Equal(ru, Ship.Resources);
            Assert.Equal(GameData.LevelOneTag, Ship.currentLevel);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
