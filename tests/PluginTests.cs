/*
 * Checks the plug-in against the stub game: each test starts it through its private Awake, drives
 * placement, removal or repair on a Player, asserts piece counts and stamina, then calls
 * OnDestroy. Act sets exactly one input, so each update attempts only a placement or only a
 * removal. Harmony patches are process-wide, so the test that installs its own transpiler also
 * unpatches it.
 */
using System.Collections.Generic;
using System.Reflection;
using BetterNoStamina;
using HarmonyLib;
using UnityEngine;
using Xunit;

public class PluginTests
{
    private static Plugin Host(Plugin plugin, string method)
    {
        typeof(Plugin).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);
        return plugin;
    }

    private static Player Holding(string item, float stamina)
    {
        Player player = new Player { m_stamina = stamina };
        if (item != null) player.m_rightItem = new ItemDrop.ItemData { m_dropPrefab = new GameObject { name = item } };
        return player;
    }

    private static int Act(Player player, bool place)
    {
        player.m_placeInput = place;
        player.m_removeInput = !place;
        player.UpdatePlacement(true, 0f);
        return player.m_pieces;
    }

    [Fact]
    public void HammerPlacesAndRemovesWithNoStamina()
    {
        Plugin plugin = Host(new Plugin(), "Awake");
        Player player = Holding("Hammer", 0f);
        Assert.Equal(1, Act(player, true));
        Assert.Equal(0, Act(player, false));
        Assert.Equal(0f, player.m_stamina);
        Host(plugin, "OnDestroy");
    }

    [Fact]
    public void HammerRepairIsFree()
    {
        Plugin plugin = Host(new Plugin(), "Awake");
        Player player = Holding("Hammer", 15f);
        Piece piece = new Piece();
        player.Repair(player.m_rightItem, piece);
        Assert.True(piece.m_repaired);
        Assert.Equal(15f, player.m_stamina);
        Host(plugin, "OnDestroy");
    }

    [Fact]
    public void OtherItemAndEmptyHandKeepCosts()
    {
        Plugin plugin = Host(new Plugin(), "Awake");
        // A null item means an empty hand, since Holding then leaves m_rightItem unset.
        foreach (string item in new string[] { "Club", null })
        {
            Player player = Holding(item, 15f);
            Assert.Equal(1, Act(player, true));
            // The count stays 1: placing took 10 of the 15 stamina, and removal needs 10 while 5
            // remain.
            Assert.Equal(1, Act(player, false));
            player.Repair(player.m_rightItem, new Piece());
            Assert.Equal(0f, player.m_stamina);
        }
        Host(plugin, "OnDestroy");
    }

    /// <summary>
    /// Replaces the UseStamina call in Repair's IL; being static with the instance as first
    /// parameter, it consumes the same stack values as that instance call.
    /// </summary>
    private static void NoUse(Character character, float amount) { }

    private static IEnumerable<CodeInstruction> TakeOutUse(IEnumerable<CodeInstruction> instructions)
    {
        return Transpilers.MethodReplacer(instructions, AccessTools.Method(typeof(Character), "UseStamina"), AccessTools.Method(typeof(PluginTests), "NoUse"));
    }

    [Fact]
    public void ChangedRepairIlDisablesOnlyThePlugin()
    {
        MethodInfo repair = AccessTools.Method(typeof(Player), "Repair");
        Harmony other = new Harmony("test.other");
        other.Patch(repair, transpiler: new HarmonyMethod(typeof(PluginTests), "TakeOutUse"));
        Plugin plugin = Host(new Plugin(), "Awake");
        // At 0 stamina the placement must be refused, so with Repair's IL already changed the
        // plug-in is expected to skip its changes.
        Assert.Equal(0, Act(Holding("Hammer", 0f), true));
        // No patch owner besides the other Harmony instance may remain on Repair.
        Assert.Equal(new string[] { "test.other" }, Harmony.GetPatchInfo(repair).Owners);
        Host(plugin, "OnDestroy");
        other.UnpatchSelf();
    }

    [Fact]
    public void OnDestroyRestoresCosts()
    {
        Plugin plugin = Host(new Plugin(), "Awake");
        Player player = Holding("Hammer", 0f);
        Assert.Equal(1, Act(player, true));
        Host(plugin, "OnDestroy");
        // After OnDestroy a placement at 0 stamina is refused again, so the count stays at 1.
        Assert.Equal(1, Act(player, true));
    }
}
