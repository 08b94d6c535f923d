// Stand-in for Unity and the game: only the members Plugin.cs touches, with plain stamina rules.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// A plain class with a public name field here; in Unity, GameObject derives from
    /// UnityEngine.Object, where name is a property.
    /// </summary>
    public class GameObject { public string name; }
}

public class Character
{
    public float m_stamina;
    public bool HaveStamina(float amount) { return m_stamina >= amount; }
    public void UseStamina(float amount) { m_stamina = System.Math.Max(0f, m_stamina - amount); }
}

public class Humanoid : Character { public ItemDrop.ItemData m_rightItem; }

public class Player : Humanoid
{
    public bool m_placeInput, m_removeInput;
    public int m_pieces;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePlacement(bool takeInput, float dt)
    {
        if (takeInput && m_placeInput && HaveStamina(10f)) { m_pieces++; UseStamina(10f); }
        if (takeInput && m_removeInput && m_pieces > 0 && HaveStamina(10f)) { m_pieces--; UseStamina(10f); }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Repair(ItemDrop.ItemData toolItem, Piece repairPiece)
    {
        repairPiece.m_repaired = true;
        UseStamina(10f);
    }
}

public class ItemDrop
{
    public class ItemData { public UnityEngine.GameObject m_dropPrefab; }
}

public class Piece { public bool m_repaired; }
