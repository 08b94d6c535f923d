// Stand-in for the BepInEx loader: what Plugin.cs uses of it and of its Harmony build, which Lib.Harmony lacks.
using System;

namespace BepInEx
{
    public sealed class BepInPlugin : Attribute { public BepInPlugin(string id, string name, string version) { } }
    public sealed class BepInIncompatibility : Attribute { public BepInIncompatibility(string id) { } }

    public abstract class BaseUnityPlugin
    {
        protected PluginLogger Logger = new PluginLogger();
    }

    public sealed class PluginLogger
    {
        public void LogInfo(object data) { Console.WriteLine("[Info] " + data); }
        public void LogError(object data) { Console.WriteLine("[Error] " + data); }
    }
}

namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        public static void UnpatchSelf(this Harmony harmony) { harmony.UnpatchAll(harmony.Id); }
    }
}
