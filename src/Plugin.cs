using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using BepInEx;
using HarmonyLib;

namespace BetterNoStamina
{
    [BepInPlugin(PluginId, "Better No Stamina", "0.1.0")]
    [BepInIncompatibility("Basil_NoStamCosts")]
    public sealed class Plugin : BaseUnityPlugin
    {
        public const string PluginId = "local.betternostamina";
        private Harmony harmony;
        private static FieldInfo rightItem;

        private void Awake()
        {
            harmony = new Harmony(PluginId);

            try
            {
                rightItem = AccessTools.Field(typeof(Humanoid), "m_rightItem");
                if (rightItem == null) throw new MissingFieldException(typeof(Humanoid).FullName, "m_rightItem");
                harmony.PatchAll(typeof(Plugin).Assembly);
                Logger.LogInfo("Better No Stamina loaded: hammer, hoe and cultivator actions are stamina-free.");
            }
            catch (Exception exception)
            {
                harmony.UnpatchSelf();
                Logger.LogError("Better No Stamina disabled: incompatible action IL. " + exception);
            }
        }

        private void OnDestroy()
        {
            if (harmony != null) harmony.UnpatchSelf();
        }

        private static bool IsSupportedTool(Character character)
        {
            Player player = character as Player;
            if (player == null) return false;
            ItemDrop.ItemData item = (ItemDrop.ItemData)rightItem.GetValue(player);
            if (item == null || item.m_dropPrefab == null) return false;
            string name = item.m_dropPrefab.name;
            return name == "Hammer" || name == "Hoe" || name == "Cultivator";
        }

        private static bool HaveActionStamina(Character character, float amount) { return IsSupportedTool(character) || character.HaveStamina(amount); }
        private static void UseActionStamina(Character character, float amount) { if (!IsSupportedTool(character)) character.UseStamina(amount); }

        private static IEnumerable<CodeInstruction> Rewrite(IEnumerable<CodeInstruction> instructions, int expectedChecks, int expectedUses)
        {
            List<CodeInstruction> code = new List<CodeInstruction>();
            MethodInfo have = AccessTools.Method(typeof(Character), "HaveStamina", new Type[] { typeof(float) });
            MethodInfo use = AccessTools.Method(typeof(Character), "UseStamina", new Type[] { typeof(float) });
            MethodInfo haveReplacement = AccessTools.Method(typeof(Plugin), "HaveActionStamina");
            MethodInfo useReplacement = AccessTools.Method(typeof(Plugin), "UseActionStamina");
            int checks = 0, uses = 0;

            foreach (CodeInstruction source in instructions)
            {
                CodeInstruction instruction = new CodeInstruction(source);
                if (source.Calls(have))
                {
                    instruction.opcode = OpCodes.Call;
                    instruction.operand = haveReplacement;
                    checks++;
                }
                else if (source.Calls(use))
                {
                    instruction.opcode = OpCodes.Call;
                    instruction.operand = useReplacement;
                    uses++;
                }
                code.Add(instruction);
            }

            if (checks != expectedChecks || uses != expectedUses)
                throw new InvalidOperationException(string.Format("Expected {0} checks/{1} deductions; found {2}/{3}.", expectedChecks, expectedUses, checks, uses));
            return code;
        }

        [HarmonyPatch(typeof(Player), "UpdatePlacement", new Type[] { typeof(bool), typeof(float) })]
        private static class Placement
        {
            [HarmonyTranspiler]
            private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions) { return Rewrite(instructions, 2, 2); }
        }

        [HarmonyPatch(typeof(Player), "Repair", new Type[] { typeof(ItemDrop.ItemData), typeof(Piece) })]
        private static class Repair
        {
            [HarmonyTranspiler]
            private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions) { return Rewrite(instructions, 0, 1); }
        }
    }
}
