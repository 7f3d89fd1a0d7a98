// Stand-in for the game's content side: DatabaseID, the content database with its private tables
// and the asset loader, blueprints, factions, weapons, projectiles, moves and summons. The game's
// built-in content is read from GameContent.json beside this file when the database is first asked for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using DM;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DM
{
    public struct DatabaseID : IEquatable<DatabaseID>
    {
        public const int _LOCAL_CONTENT = -2;
        public int m_modID;
        public int m_ID;

        public DatabaseID(int modID, int id)
        {
            m_modID = modID;
            m_ID = id;
        }

        public bool Equals(DatabaseID other) => m_modID == other.m_modID && m_ID == other.m_ID;
        public override bool Equals(object obj) => obj is DatabaseID other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(m_modID, m_ID);
        public override string ToString() => $"{m_modID}:{m_ID}";
    }
}

namespace Landfall.TABS
{
    [Serializable]
    public class DatabaseEntity
    {
        public string Name;
        public DatabaseID GUID;
        public Sprite Icon;
    }

    public class ContentDatabase
    {
        private static ContentDatabase instance;

        public static ContentDatabase Instance() => instance ??= new ContentDatabase();

        private ContentDatabase() => LandfallContentDatabase.Load(AssetLoader);

        public LandfallContentDatabase LandfallContentDatabase { get; } = new LandfallContentDatabase();
        public AssetLoader AssetLoader { get; } = new AssetLoader();

        public UnitBlueprint GetUnitBlueprint(DatabaseID id) => LandfallContentDatabase.GetUnitBlueprint(id);
    }

    public class LandfallContentDatabase
    {
        private readonly Dictionary<DatabaseID, GameObject> m_weapons = new Dictionary<DatabaseID, GameObject>();
        private readonly Dictionary<DatabaseID, GameObject> m_projectiles = new Dictionary<DatabaseID, GameObject>();
        private readonly Dictionary<DatabaseID, GameObject> m_combatMoves = new Dictionary<DatabaseID, GameObject>();
        private readonly Dictionary<DatabaseID, GameObject> m_characterProps = new Dictionary<DatabaseID, GameObject>();
        private readonly Dictionary<DatabaseID, GameObject> m_unitBases = new Dictionary<DatabaseID, GameObject>();
        private readonly Dictionary<DatabaseID, UnitBlueprint> m_unitBlueprints = new Dictionary<DatabaseID, UnitBlueprint>();
        private readonly Dictionary<DatabaseID, Faction> m_factions = new Dictionary<DatabaseID, Faction>();

        public GameObject GetCombatMove(DatabaseID id) => m_combatMoves.GetValueOrDefault(id);
        public UnitBlueprint GetUnitBlueprint(DatabaseID id) => m_unitBlueprints.GetValueOrDefault(id);
        public IEnumerable<UnitBlueprint> GetUnitBlueprints() => m_unitBlueprints.Values;
        public IEnumerable<GameObject> GetWeapons() => m_weapons.Values;
        public IEnumerable<GameObject> GetProjectiles() => m_projectiles.Values;
        public IEnumerable<GameObject> GetCombatMoves() => m_combatMoves.Values;
        public IEnumerable<GameObject> GetCharacterProps() => m_characterProps.Values;
        public IEnumerable<GameObject> GetUnitBases() => m_unitBases.Values;

        /// <summary>
        /// The host's own doing: the game loads its built-in content, ids of mod id 0. A section's
        /// entry is an asset as in a bundle, or a plain name: a move, prop, unit base or icon.
        /// </summary>
        internal void Load(AssetLoader loader)
        {
            using JsonDocument content = JsonDocument.Parse(typeof(LandfallContentDatabase).Assembly.GetManifestResourceStream("GameContent.json"));
            Dictionary<string, Object> named = new Dictionary<string, Object>();
            foreach (JsonProperty section in content.RootElement.EnumerateObject())
                foreach (JsonElement entry in section.Value.EnumerateArray())
                    if (entry.ValueKind == JsonValueKind.String)
                    {
                        string name = entry.GetString();
                        Object plain = section.Name == "icons" ? new Sprite() : new GameObject(name);
                        plain.name = name;
                        if (section.Name == "m_combatMoves") ((GameObject)plain).AddComponent<UnitEditor.SpecialAbility>();
                        named[name] = plain;
                    }
            AssetBundle.Read(content.RootElement.EnumerateObject().SelectMany(s => s.Value.EnumerateArray()).Where(e => e.ValueKind == JsonValueKind.Object), named);
            int id = 0;
            foreach (JsonProperty section in content.RootElement.EnumerateObject())
            {
                if (section.Name == "icons") continue;
                IDictionary table = (IDictionary)GetType().GetField(section.Name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this);
                foreach (JsonElement entry in section.Value.EnumerateArray())
                {
                    Object asset = named[entry.ValueKind == JsonValueKind.String ? entry.GetString() : entry.GetProperty("name").GetString()];
                    DatabaseID guid = new DatabaseID(0, ++id);
                    DatabaseEntity entity = (asset as UnitBlueprint)?.Entity ?? (asset as GameObject)?.GetComponent<WeaponItem>()?.Entity ?? (asset as GameObject)?.GetComponent<UnitEditor.SpecialAbility>()?.Entity;
                    if (entity != null)
                    {
                        entity.Name ??= asset.name;
                        entity.GUID = guid;
                    }
                    table[guid] = asset;
                    loader.m_nonStreamableAssets[guid] = asset;
                }
            }
        }
    }

    public class AssetLoader
    {
        internal readonly Dictionary<DatabaseID, Object> m_nonStreamableAssets = new Dictionary<DatabaseID, Object>();

        public T GetNonStreamableAsset<T>(DatabaseID id) where T : Object => m_nonStreamableAssets.GetValueOrDefault(id) as T;
        public bool Exists(DatabaseID id) => m_nonStreamableAssets.ContainsKey(id);
    }

    [Serializable]
    public class VocalPathData
    {
        public string Category;
        public string Effect;
        public float EffectPitch = 1f;
        public float EffectVolume = 1f;
    }

    [Serializable]
    public class PropColors
    {
        public Dictionary<int, Color> colors = new Dictionary<int, Color>();
    }

    public partial class UnitBlueprint : ScriptableObject
    {
        public DatabaseEntity Entity = new DatabaseEntity();
        public float health = 100f;
        public int cost = 100;
        public float size = 1f;
        public float mass = 1f;
        public float speed = 1f;
        public bool twoHanded;
        public float damageMultiplier = 1f;
        public float attackSpeedMultiplier = 1f;
        public float weaponSeparation = 1f;
        public string attackVocals;
        public string deathVocals;
        public float vocalPitch = 1f;
        public VocalPathData VocalPathData = new VocalPathData();
        public GameObject unitBase;
        public GameObject RightWeapon;
        public GameObject LeftWeapon;
        public GameObject[] objectsToSpawnAsChildren = new GameObject[0];
        public GameObject[] props = new GameObject[0];
        public PropColors[] propColors = new PropColors[0];

        public bool IsCustomUnit => Entity.GUID.m_modID != 0;
    }

    public class Faction : ScriptableObject
    {
        public DatabaseEntity Entity = new DatabaseEntity();
        public UnitBlueprint[] Units = new UnitBlueprint[0];
        public bool m_displayFaction;
        public Color color;
    }

    public class WeaponItem : MonoBehaviour
    {
        public DatabaseEntity Entity = new DatabaseEntity();
        public bool ShowInEditor = true;
    }

    /// <summary>A weapon's stats; a ranged weapon also has a <see cref="RangedWeapon"/>.</summary>
    public class Weapon : MonoBehaviour
    {
        public float cooldown = 1f;
        public float range = 2f;
        public bool startsOnCooldown = true;
        public float damage = 50f;
        public float force = 10f;
        public float attackSpeed = 1f;
    }

    public class RangedWeapon : MonoBehaviour
    {
        public GameObject projectile;
        public int projectileCount = 1;
        public float spread;
        public float recoil;
        public int ammo = 1;
    }

    public class Projectile : MonoBehaviour
    {
        public float damage = 50f;
    }

    [Serializable]
    public class EventCondition
    {
        public enum ConditionType { MainCooldown }

        public ConditionType conditionType;
        public bool onlyCountWhenUnitInRange;
        public bool alwaysResetCounter;
        public float value;
        public float extraRandomCooldown;
    }

    [Serializable]
    public class ConditionalEventInstance
    {
        public EventCondition[] conditions;
    }

    public class ConditionalEvent : MonoBehaviour
    {
        public ConditionalEventInstance[] events;
    }
}

namespace Landfall.TABS.UnitEditor
{
    public class SpecialAbility : MonoBehaviour
    {
        public DatabaseEntity Entity = new DatabaseEntity();
    }

    public class UnitSpawner : MonoBehaviour
    {
        public UnitBlueprint unitBlueprint;
        public bool spawnRandomUnits;
        public bool useSpawnerBlueprint;
    }
}
