/*
 * Gives mod code typed access to a UnitBlueprint. ModUnit reads and writes the blueprint's stats,
 * icon, base and weapons directly. Its Voice, Clothes and Moves helpers all hold that same
 * blueprint, so a change through any of them shows on the unit at once. Props and moves are looked
 * up by name through Mod.Find, and a name that is not found is logged there and skipped.
 */
using System.Collections.Generic;
using System.Linq;
using Landfall.TABS;
using UnityEngine;

namespace ObraVel.TABSSimp
{
    public class ModUnit
    {
        public UnitBlueprint internalObject;

        public ModUnit(UnitBlueprint unit)
        {
            internalObject = unit;
            Voice = new ModVoice(unit);
            Clothes = new ModClothes(unit);
            Moves = new ModMoves(unit);
        }

        public ModVoice Voice { get; }
        public ModClothes Clothes { get; }
        public ModMoves Moves { get; }

        public Sprite Icon
        {
            get => internalObject.Entity.Icon;
            set => internalObject.Entity.Icon = value;
        }

        public float Health
        {
            get => internalObject.health;
            set => internalObject.health = value;
        }

        public int Cost
        {
            get => internalObject.cost;
            set => internalObject.cost = value;
        }

        public float Size
        {
            get => internalObject.size;
            set => internalObject.size = value;
        }

        public float Mass
        {
            get => internalObject.mass;
            set => internalObject.mass = value;
        }

        public float Speed
        {
            get => internalObject.speed;
            set => internalObject.speed = value;
        }

        public bool TwoHanded
        {
            get => internalObject.twoHanded;
            set => internalObject.twoHanded = value;
        }

        public GameObject Base
        {
            get => internalObject.unitBase;
            set => internalObject.unitBase = value;
        }

        /// <summary>
        /// This property is set-only, and a null weapon clears the hand because the
        /// null-conditional passes null through.
        /// </summary>
        public ModWeapon RightWeapon
        {
            set => internalObject.RightWeapon = value?.internalObject;
        }

        public ModWeapon LeftWeapon
        {
            set => internalObject.LeftWeapon = value?.internalObject;
        }
    }

    /// <summary>
    /// Alive maps to the blueprint's attack vocals and Death to its death vocals.
    /// </summary>
    public class ModVoice
    {
        private readonly UnitBlueprint unit;

        public ModVoice(UnitBlueprint unit)
        {
            this.unit = unit;
        }

        public string Alive
        {
            get => unit.attackVocals;
            set => unit.attackVocals = value;
        }

        public string Death
        {
            get => unit.deathVocals;
            set => unit.deathVocals = value;
        }

        public float Pitch
        {
            get => unit.vocalPitch;
            set => unit.vocalPitch = value;
        }
    }

    public class ModClothes
    {
        private readonly UnitBlueprint unit;

        public ModClothes(UnitBlueprint unit)
        {
            this.unit = unit;
        }

        /// <summary>In the order the pieces were added.</summary>
        public List<ModClothing> List { get; } = new List<ModClothing>();

        /// <summary>
        /// Each found prop gets a fresh PropColors, and props and propColors grow together so the
        /// same index pairs a prop with its colours. List only tracks pieces added here: if a
        /// blueprint already had 2 props, Add("Hat") puts Hat at props[2] but at List[0].
        /// </summary>
        public void Add(params string[] names)
        {
            foreach (string name in names)
            {
                GameObject prop = Mod.Find(Mod.Database.GetCharacterProps(), name, "Prop");
                if (prop == null) continue;
                PropColors colors = new PropColors();
                unit.props = unit.props.Append(prop).ToArray();
                unit.propColors = unit.propColors.Append(colors).ToArray();
                List.Add(new ModClothing(colors));
            }
        }
    }

    /// <summary>
    /// Writes go into the PropColors shared with the blueprint's propColors entry, keyed by
    /// material index, and a key that is already set is overwritten.
    /// </summary>
    public class ModClothing
    {
        private readonly PropColors colors;

        public ModClothing(PropColors colors)
        {
            this.colors = colors;
        }

        /// <summary>Sets the colour of the piece's material at <paramref name="index"/>.</summary>
        public void ColorInternal(int index, Color color) => colors.colors[index] = color;
    }

    public class ModMoves
    {
        private readonly UnitBlueprint unit;

        public ModMoves(UnitBlueprint unit)
        {
            this.unit = unit;
        }

        /// <summary>
        /// Names are looked up one at a time and the ones found are appended in argument order.
        /// </summary>
        public void Add(params string[] names)
        {
            foreach (string name in names)
            {
                GameObject move = Mod.Find(Mod.Database.GetCombatMoves(), name, "Move");
                if (move != null) Add(new ModMove(move));
            }
        }

        /// <summary>
        /// Duplicates are not filtered, so adding the same move twice lists it twice.
        /// </summary>
        public void Add(ModMove move) => unit.objectsToSpawnAsChildren = unit.objectsToSpawnAsChildren.Append(move.internalObject).ToArray();
    }
}
