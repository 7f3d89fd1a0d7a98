/*
 * Starts the plug-in once for the "Plugin" collection and provides static helpers for running
 * frames, reading private game fields and capturing console output. The constructor first runs the
 * launcher for three frames while capturing its log. It then loads localisation, removes Japanese
 * and records what happened with eight languages, then reloads all nine and runs more frames.
 * Parallel test runs are disabled at assembly level because every test shares game state and
 * Console redirection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DM;
using Landfall.TABS;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObraVel.Tests
{
    /// <summary>
    /// Starts the plug-in once, as BepInEx does, and plays the game's part around it: frames, then
    /// its localisation loading in two steps (eight languages first, then all nine).
    /// </summary>
    public sealed class PluginFixture
    {
        public readonly string StartLog;
        public readonly bool WrittenBeforeAllLanguages;
        public readonly int HandlersBeforeAllLanguages;

        public PluginFixture()
        {
            // StartLog keeps whatever the launcher printed during its first three frames.
            StartLog = Capture(() =>
            {
                new GameObject("BepInEx_Manager").AddComponent<Launcher>();
                Frames(3);
            });
            Localizer.LoadLocalization();
            Dictionary<Localizer.Language, Dictionary<string, string>> table = Localization;
            // Removing one table leaves eight of the nine languages loaded.
            table.Remove(Localizer.Language.Japanese);
            UILayoutGroup early = Layout(true);
            Frames(3);
            // True if any language table already holds the first Abyssal unit's key.
            WrittenBeforeAllLanguages = table.Values.Any(t => t.ContainsKey("时光之主"));
            HandlersBeforeAllLanguages = Handlers(early);
            // Reloading restores all nine languages, after which the plug-in is expected to write
            // its text.
            Localizer.LoadLocalization();
            Frames(3);
        }

        /// <summary>
        /// Reads a private static field by reflection; if the field is missing, GetField returns
        /// null and the call throws.
        /// </summary>
        public static Dictionary<Localizer.Language, Dictionary<string, string>> Localization =>
            (Dictionary<Localizer.Language, Dictionary<string, string>>)typeof(Localizer).GetField("m_localization", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

        /// <summary>
        /// T must match the dictionary's value type, or the cast throws.
        /// </summary>
        public static Dictionary<DatabaseID, T> Table<T>(string name) =>
            (Dictionary<DatabaseID, T>)typeof(LandfallContentDatabase).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ContentDatabase.Instance().LandfallContentDatabase);

        /// <summary>
        /// Throws unless exactly one blueprint has the name.
        /// </summary>
        public static UnitBlueprint Unit(string name) => Table<UnitBlueprint>("m_unitBlueprints").Values.Single(u => u.Entity.Name == name);

        public static UILayoutGroup Layout(bool units)
        {
            UILayoutGroup layout = new GameObject("Layout").AddComponent<UILayoutGroup>();
            layout.m_isUnits = units;
            return layout;
        }

        public static int Handlers(UILayoutGroup layout) =>
            (typeof(UILayoutGroup).GetField("OnButtonSpawned", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(layout) as Delegate)?.GetInvocationList().Length ?? 0;

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Engine.RunFrame();
        }

        public static string Capture(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }
    }

    /// <summary>
    /// Binds PluginFixture to the "Plugin" collection, so one instance is shared by every test
    /// class marked with it.
    /// </summary>
    [CollectionDefinition("Plugin")]
    public sealed class PluginCollection : ICollectionFixture<PluginFixture> { }
}
