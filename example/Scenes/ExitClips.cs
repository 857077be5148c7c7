// The events at the end of the screens' clips, as the scenes' animations hold them (ClipEndEvent stands for each): a
// panel's exit clip, played when its script sets the Animator's "Exit" trigger, switches the panel off (the hub's panels,
// the store, the lootbox screen and its popups, the endless screens); the lootbox's opening clip ends in
// LootboxGUIPopupOpenBox.AnimationFinished, which shows the opened box.
using UnityEngine;

public static partial class MothershipScene
{
    /// <summary>The exit clips of the hub's panels (MothershipGUI.ClosePanel), of the store and its popups, and the lootbox
    /// screen's clips.</summary>
    static void ExitClips(MothershipGUI gui, GameObject store)
    {
        foreach (GameObject panel in new[] { gui.panelWarpLocation, gui.panelHardpointInfo, gui.panelHardpointSelect,
            gui.panelSubsystemSelect, gui.panelSubsystemInfo, gui.panelResearchItem, gui.panelLoadout })
            Kit.ExitClip(panel);
        // the store's exit switches its canvas off (PurchaseGUI.disableMe)
        PurchaseGUI purchase = store.GetComponentInChildren<PurchaseGUI>(true);
        foreach (GameObject panel in new[] { purchase.gameObject, purchase.purchaseConfirmedPanel, purchase.purchaseFailedPanel })
            Kit.ExitClip(panel, "disableMe");
        LootboxClips(gui.LootboxScreen.GetComponent<LootboxGUI>());
    }

    /// <summary>The lootbox screen's clips (the hub's and the main menu's): the primary panel and the popups leave with their
    /// exit clips; the box opens with its own Animator, whose opening clip, basic or elite, ends in AnimationFinished.</summary>
    public static void LootboxClips(LootboxGUI lootbox)
    {
        Kit.ExitClip(lootbox.primaryPanel);
        foreach (GameObject popup in new[] { lootbox.confirmBuyPanel, lootbox.openedBoxPanel, lootbox.objectiveStatsPanel })
            Kit.ExitClip(popup, popup.GetComponent<LootboxInterface>() != null ? "disableMe" : "DisableAfterAnimation");
        LootboxGUIPopupOpenBox openBox = lootbox.openBoxPanel.GetComponent<LootboxGUIPopupOpenBox>();
        Object.DestroyImmediate(openBox.lootboxAnimation.gameObject);
        openBox.lootboxAnimation = openBox.GetComponent<Animator>();
        Kit.ClipEnd(openBox.gameObject, "AnimationFinished", "lootboxOpenBasic");
        Kit.ClipEnd(openBox.gameObject, "AnimationFinished", "lootboxOpenElite");
    }
}

public static partial class EndlessScene
{
    /// <summary>The exit clips of the endless screens: the wave screen (its start), the death screen (retry, respawn), the
    /// screenshot screen and the death screen's nanocore shop.</summary>
    static void ExitClips(EndlessGUIController gui)
    {
        foreach (GameObject panel in new[] { gui.waveScreen, gui.deathScreen, gui.screenshotScreen, gui.dsNanocoreShopPopup })
            Kit.ExitClip(panel);
    }
}
