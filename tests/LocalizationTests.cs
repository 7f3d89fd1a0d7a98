/*
 * Checks how mod text reaches the game UI. Unit buttons and the Abyssal faction button show
 * localised names that follow the current language. Built-in units and other factions keep plain
 * labels, and the button-spawn handler is attached once, only to unit layouts. Dispose restores
 * English after each test, because tests change Localizer.CurrentLanguage. The shared fixture is
 * injected so values recorded during start-up can be read.
 */
using System;
using DM;
using Landfall.TABS;
using UnityEngine;
using Xunit;
using static ObraVel.Tests.PluginFixture;

namespace ObraVel.Tests
{
    [Collection("Plugin")]
    public class LocalizationTests : IDisposable
    {
        private readonly PluginFixture plugin;

        public LocalizationTests(PluginFixture plugin)
        {
            this.plugin = plugin;
        }

        public void Dispose() => Localizer.CurrentLanguage = Localizer.Language.English;

        private static ExpandedFactionButton FactionButton(string faction)
        {
            GameObject buttonObject = new GameObject(faction);
            ExpandedFactionButton button = buttonObject.AddComponent<ExpandedFactionButton>();
            // The label component's LocaleID is the faction name, the same key the Abyssal checks
            // read back.
            button.factionName = buttonObject.AddComponent<LocalizeText>();
            button.factionName.LocaleID = faction;
            return button;
        }

        [Fact]
        public void ModButtonsAndMovesReadTheirLocalisedNames()
        {
            UILayoutGroup layout = Layout(true);
            ExpandedFactionButton abyssal = FactionButton("Abyssal");
            // Frames run after the layout and faction button exist and before any label is read.
            Frames(2);
            UnitButton button = layout.SpawnUnitButton(Unit("时光之主"));
            Assert.Equal("Time Lord", button.Label);
            Assert.Equal("Ring of Death", Localizer.GetText("Death Aura"));
            Localizer.CurrentLanguage = Localizer.Language.Japanese;
            // The same button is re-read after the language change, so its label must follow the
            // current language without being spawned again.
            Assert.Equal("時の支配者", button.Label);
            Localizer.CurrentLanguage = Localizer.Language.Chinese;
            Assert.Equal("深渊", abyssal.factionName.text);
        }

        [Fact]
        public void NothingIsWrittenOrWatchedUntilAllNineLanguagesAreLoaded()
        {
            // Both values were recorded by the fixture while the Japanese table was missing.
            Assert.False(plugin.WrittenBeforeAllLanguages);
            Assert.Equal(0, plugin.HandlersBeforeAllLanguages);
        }

        [Fact]
        public void BuiltInUnitsAndOtherFactionsKeepTheirPlainLabels()
        {
            UILayoutGroup layout = Layout(true);
            ExpandedFactionButton other = FactionButton("TME Heroes");
            Frames(2);
            UnitButton banshee = layout.SpawnUnitButton(Unit("Banshee"));
            // Banshee's LocalizeText stays unlocalised and its label keeps the plain unit name.
            Assert.False(banshee.GetComponent<LocalizeText>().Localized);
            Assert.Equal("Banshee", banshee.Label);
            Assert.False(other.factionName.Localized);
        }

        [Fact]
        public void OnlyUnitLayoutsGetTheHandlerAndOnlyOnce()
        {
            UILayoutGroup units = Layout(true), other = Layout(false);
            // Five frames pass, yet the unit layout must hold exactly one handler.
            Frames(5);
            Assert.Equal(1, Handlers(units));
            Assert.Equal(0, Handlers(other));
        }
    }
}
