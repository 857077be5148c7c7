// The events at the end of the screens' clips, as the scenes' animations hold them (ClipEndEvent stands for each): a
// panel's exit clip, played when its script sets the Animator's "Exit" trigger, switches the panel off (the hub's panels,
// the store, the lootbox screen and its popups, the endless screens, the game modes' popups, the leaderboard and its
// popups, the challenge's card, the death screen's nanocore shop, the HUD's warning notice); the lootbox's opening clip
// ends in LootboxGUIPopupOpenBox.AnimationFinished, which shows the opened box; the HUD's award notices show for their
// clip's length, then switch themselves off.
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

public static partial class MainMenuScene
{
    /// <summary>The exit clips of the game modes' popups (the endless cash-out, multiplier, boost and nanocore panels) and
    /// of the leaderboard panel and its popups.</summary>
    static void ExitClips()
    {
        foreach (GameModeGUIController mode in new[] { Campaign, Endless, Challenges })
            foreach (GameObject panel in new[] { mode.endlessCashoutScreen, mode.multiplierPanel, mode.boostPanel, mode.buyNanocoresPanel })
                Kit.ExitClip(panel);
        foreach (GameObject panel in new[] { Leaderboard.mainPanel, Leaderboard.leaderboardInfoPopup, Leaderboard.playerDetailsPopup })
            Kit.ExitClip(panel);
    }
}

public static partial class LevelScene
{
    /// <summary>The HUD's clips: the death screen's nanocore shop and the warning notice leave with their exit clips; an
    /// award notice shows for its clip, then switches itself off.</summary>
    static void ExitClips(DeathScreenGUI death, LootboxAwardGUIEnabler awards)
    {
        Kit.ExitClip(death.nanocoreShopPopup);
        Kit.ExitClip(awards.warningNotice);
        foreach (GameObject notice in new[] { awards.lootboxAwardGUI, awards.nanocoreAwardGUI, awards.championsGUI, awards.huntersGUI,
            awards.objectiveMet, awards.boostReady, awards.cosmeticAcquired })
        {
            notice.AddComponent<AnimationDisable>();
            Kit.ClipEnd(notice, "DisableAfterAnimation").clipLength = 3f;
        }
    }
}
