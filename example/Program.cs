// The loader's part: loads the plug-in, plays the game through the stand-ins, unloads it.
using System;
using System.Reflection;
using BetterNoStamina;
using UnityEngine;

public static class Program
{
    private static void Host(Plugin plugin, string method)
    {
        // The name must match a non-public instance method of Plugin, or GetMethod gives null and
        // Invoke throws.
        typeof(Plugin).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);
    }

    public static void Main(string[] args)
    {
        Plugin plugin = new Plugin();
        Host(plugin, "Awake");

        foreach (string item in args)
        {
            Player player = new Player { m_stamina = 15f, m_placeInput = true };
            if (item != "") player.m_rightItem = new ItemDrop.ItemData { m_dropPrefab = new GameObject { name = item } };
            player.UpdatePlacement(true, 0f);
            bool placed = player.m_pieces == 1;
            // Placement is switched off so this second update only tries a removal.
            player.m_placeInput = false;
            player.m_removeInput = true;
            player.UpdatePlacement(true, 0f);
            Piece piece = new Piece();
            player.Repair(player.m_rightItem, piece);
            // A count of 0 also follows a refused placement, so removal counts only after one;
            // with every cost charged, 15 falls to 5, removal is refused below 10 and repair
            // leaves 0.
            Console.WriteLine("{0}: placed {1}, removed {2}, repaired {3}, stamina 15 -> {4}",
                item == "" ? "(empty hand)" : item, placed, placed && player.m_pieces == 0, piece.m_repaired, player.m_stamina);
        }

        Host(plugin, "OnDestroy");
    }
}
