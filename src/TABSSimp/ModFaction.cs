/*
 * Wraps a game Faction so mod code can set its icon and colour and add new units. Each new unit is
 * registered in the blueprint table through Mod.Register before it is appended to the faction's
 * Units.
 */
using System.Linq;
using Landfall.TABS;
using UnityEngine;

namespace ObraVel.TABSSimp
{
    public class ModFaction
    {
        public Faction internalObject;

        public ModFaction(Faction faction)
        {
            internalObject = faction;
        }

        public Sprite Icon
        {
            get => internalObject.Entity.Icon;
            set => internalObject.Entity.Icon = value;
        }

        public void Color(string hex) => internalObject.color = Utilities.HexColor(hex);

        /// <summary>A new registered blueprint, added after the faction's other units.</summary>
        public ModUnit NewUnit(string name)
        {
            UnitBlueprint unit = ScriptableObject.CreateInstance<UnitBlueprint>();
            unit.name = name;
            unit.Entity.Name = name;
            unit.Entity.GUID = Mod.Register("m_unitBlueprints", unit);
            // Units is replaced by a new array one longer, and the existing units keep their
            // order.
            internalObject.Units = internalObject.Units.Append(unit).ToArray();
            return new ModUnit(unit);
        }
    }
}
