using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DM;
using Landfall.TABS;
using UnityEngine;

namespace ObraVel.TABSSimp
{
    /// <summary>
    /// Base of the mod: creates content from the game's own and registers it in the game's tables,
    /// the way Main registers bundle content.
    /// </summary>
    public class Mod
    {
        public bool DEV_MODE;

        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        // Ids of mod id -2 above those of the embedded bundles (8300001 to 8500004).
        private static int lastID = 8900000;
        private static GameObject pool;

        internal static LandfallContentDatabase Database => ContentDatabase.Instance().LandfallContentDatabase;

        public ModFaction CreateFaction(string name)
        {
            Faction faction = ScriptableObject.CreateInstance<Faction>();
            faction.name = name;
            faction.Entity.Name = name;
            faction.m_displayFaction = true;
            faction.Entity.GUID = Register("m_factions", faction);
            return new ModFaction(faction);
        }

        public ModWeapon CreateWeapon(string newName, string baseWeaponName)
        {
            GameObject original = Find(Database.GetWeapons(), baseWeaponName, "Weapon");
            if (original == null) return null;
            GameObject clone = CloneAndPoolObject(original);
            clone.name = newName;
            return new ModWeapon(clone, true);
        }

        public ModProjectile GetProjectile(string name)
        {
            GameObject original = Find(Database.GetProjectiles(), name, "Projectile");
            return original == null ? null : new ModProjectile(CloneAndPoolObject(original));
        }

        public Sprite GetIcon(string name)
        {
            Sprite icon = Resources.FindObjectsOfTypeAll<Sprite>().FirstOrDefault(sprite => sprite.name == name);
            if (icon == null) Debug.LogError("[TABSSimp] Icon not found: " + name);
            return icon;
        }

        public GameObject GetBase(string name) => Find(Database.GetUnitBases(), name, "Unit base");

        /// <summary>
        /// An inactive copy under one persistent pool object, so it can be changed without touching
        /// the game's prefab.
        /// </summary>
        public static GameObject CloneAndPoolObject(GameObject obj)
        {
            if (pool == null)
            {
                pool = new GameObject("ObraVel_Pool");
                Object.DontDestroyOnLoad(pool);
                pool.SetActive(false);
            }
            GameObject clone = Object.Instantiate(obj);
            clone.transform.SetParent(pool.transform);
            return clone;
        }

        internal static GameObject Find(IEnumerable<GameObject> table, string name, string kind)
        {
            GameObject found = table.FirstOrDefault(candidate => candidate != null && Utilities.GetProperName(candidate.name) == name);
            if (found == null) Debug.LogError($"[TABSSimp] {kind} not found: {name}");
            return found;
        }

        /// <summary>Adds content under a new id to the named table and to the asset loader.</summary>
        internal static DatabaseID Register<T>(string table, T content) where T : Object
        {
            DatabaseID id = new DatabaseID(DatabaseID._LOCAL_CONTENT, ++lastID);
            ContentDatabase db = ContentDatabase.Instance();
            ((Dictionary<DatabaseID, T>)typeof(LandfallContentDatabase).GetField(table, Private).GetValue(db.LandfallContentDatabase))[id] = content;
            ((Dictionary<DatabaseID, Object>)typeof(AssetLoader).GetField("m_nonStreamableAssets", Private).GetValue(db.AssetLoader))[id] = content;
            return id;
        }
    }
}
