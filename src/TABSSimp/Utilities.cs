using System.Globalization;
using System.Linq;
using Landfall.TABS;
using UnityEngine;

namespace ObraVel.TABSSimp
{
    public static class Utilities
    {
        /// <summary>"#RRGGBB" as an opaque colour.</summary>
        public static Color HexColor(string hex)
        {
            int rgb = int.Parse(hex.TrimStart('#'), NumberStyles.HexNumber);
            return new Color((rgb >> 16 & 0xFF) / 255f, (rgb >> 8 & 0xFF) / 255f, (rgb & 0xFF) / 255f);
        }

        public static UnitBlueprint GetUnit(string name)
        {
            UnitBlueprint unit = Mod.Database.GetUnitBlueprints().FirstOrDefault(candidate => candidate != null && candidate.Entity.Name == name);
            if (unit == null) Debug.LogError("[TABSSimp] Unit not found: " + name);
            return unit;
        }

        /// <summary>The name the game lists an object under: without Unity's "(Clone)" and outer spaces.</summary>
        public static string GetProperName(string name) => name.Replace("(Clone)", "").Trim();
    }
}
