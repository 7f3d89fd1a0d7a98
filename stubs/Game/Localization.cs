// Stand-in for the game's localisation and unit picker UI: Localizer, LocalizeText, UILayoutGroup,
// UnitButton and ExpandedFactionButton. Localizer.LoadLocalization and UILayoutGroup.SpawnUnitButton
// are the host's own doing: the game finishing its localisation and spawning a unit's button.
using System;
using System.Collections.Generic;
using DM;
using UnityEngine;

namespace DM
{
    public static class Localizer
    {
        public enum Language { English, French, Italian, German, Spanish, Portuguese, Russian, Chinese, Japanese }

        private static Dictionary<Language, Dictionary<string, string>> m_localization;

        public static Language CurrentLanguage = Language.English;

        /// <summary>The host's own doing: the game's table for every language, ready for lookups.</summary>
        public static void LoadLocalization()
        {
            m_localization ??= new Dictionary<Language, Dictionary<string, string>>();
            foreach (Language language in Enum.GetValues<Language>()) m_localization.TryAdd(language, new Dictionary<string, string>());
        }

        public static string GetText(string key) =>
            m_localization != null && m_localization.TryGetValue(CurrentLanguage, out Dictionary<string, string> table) && table.TryGetValue(key, out string text) ? text : key;
    }

    /// <summary>A label: its LocaleID looked up when Localized, else the LocaleID as it is.</summary>
    public class LocalizeText : MonoBehaviour
    {
        public string LocaleID;
        public bool Localized;

        public string text => Localized ? Localizer.GetText(LocaleID) : LocaleID;
    }
}

namespace Landfall.TABS
{
    public class UILayoutGroup : MonoBehaviour
    {
        public bool m_isUnits;

        public event Action<UnitButton> OnButtonSpawned;

        /// <summary>The host's own doing: the game adds a unit's button to this layout.</summary>
        public UnitButton SpawnUnitButton(UnitBlueprint unit)
        {
            GameObject buttonObject = new GameObject(unit.Entity.Name + " Button");
            buttonObject.transform.SetParent(transform);
            UnitButton button = buttonObject.AddComponent<UnitButton>();
            button.Show(unit);
            OnButtonSpawned?.Invoke(button);
            return button;
        }
    }

    public class UnitButton : MonoBehaviour
    {
        private LocalizeText m_unitName;

        public DatabaseID UnitID;

        public string Label => m_unitName.text;

        internal void Show(UnitBlueprint unit)
        {
            m_unitName = gameObject.AddComponent<LocalizeText>();
            m_unitName.LocaleID = unit.Entity.Name;
            UnitID = unit.Entity.GUID;
        }
    }

    public class ExpandedFactionButton : MonoBehaviour
    {
        public LocalizeText factionName;
    }
}
