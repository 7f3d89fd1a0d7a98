/*
 * Adds a Death Aura ability to the game. A Harmony prefix catches explosions under an object named
 * DeathAura_Effect, cancels them and attaches an AuraRunner to the casting unit. The runner asks
 * AuraClock how many whole ticks are due, rescans enemies within AuraRules.Radius and damages
 * them, while LiftController pushes the enemies found at activation upward with physics forces.
 * AbilityRegistration finds the ability prefab in a loaded bundle by its database ID, sets its
 * main cooldown, and inserts it into two private game dictionaries through reflection.
 * DeathAuraBootstrap.Initialize must run first, since it applies the patch and starts
 * registration.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BepInEx;
using BepInEx.Logging;
using DM;
using HarmonyLib;
using Landfall.TABS;
using Unity.Entities;
using UnityEngine;
namespace ObraVel.AssetManagement
{
[Serializable]
public sealed class ModAssetBundle { public ModelAsset[] models; public SpriteAsset[] sprites; }
[Serializable]
public sealed class ModelAsset
{
    public string name;
    public Vector3[] vertices;
    public Vector3[] normals;
    public Vector2[] textures;
    public Color[] materials;
    public int[][] submeshes;
}
[Serializable]
public sealed class SpriteAsset
{
    public string name;
    public byte[] data;
    public SpriteAsset(string name, byte[] data) { this.name = name; this.data = data; }
}
}
namespace ObraVel.TABSSimp
{
    public enum ClothingType { Static, Skinned }
    public enum ProjectileType { Regular, Physical, Other }
    public enum WeaponType { Melee, Ranged }
}
namespace ObraVel.DeathAura
{
    internal static class DeathAuraBootstrap
    {
        /// <summary>
        /// One log source shared by every class in this namespace, including the per-second
        /// performance lines.
        /// </summary>
        internal static readonly ManualLogSource Log = BepInEx.Logging.Logger.CreateLogSource("ObraVel.DeathAura");
        /// <summary>
        /// Set only after Patch returns, so if patching throws, a later call tries again instead of
        /// staying half-initialized.
        /// </summary>
        private static bool initialized;
        internal static void Initialize()
        {
            if (initialized) return;
            new Harmony("obravel.deathaura.integrated").CreateClassProcessor(typeof(CustomExplosion)).Patch();
            initialized = true;
            // A failed registration leaves the explosion patch in place. Registration is not
            // retried from here.
            if (!AbilityRegistration.TryRegister()) Log.LogError("Death Aura registration failed; check TMEBundles/deathaura and ID 8500002.");
            // These numbers are literal text and do not read AuraRules, so changing a constant
            // there leaves this message unchanged.
            Log.LogInfo("Integrated Death Aura initialized: radius 30, interval 0.25, duration 10, lift 5, height 3, cooldown 15; no standalone plugin required.");
        }
    }
    [HarmonyPatch(typeof(Explosion), nameof(Explosion.Explode))]
    internal static class CustomExplosion
    {
        /// <summary>
        /// Returning false skips the game's own Explode. Returning true lets explosions that are
        /// not Death Aura run normally.
        /// </summary>
        private static bool Prefix(Explosion __instance)
        {
            Transform effect = __instance.transform;
            while (effect != null && effect.name is not ("DeathAura_Effect" or "DeathAura_Effect(Clone)")) effect = effect.parent;
            if (effect == null) return true;
            // The marker makes each effect object trigger at most once. Any later explosion under
            // the same effect is swallowed without damage.
            if (effect.GetComponent<ReleaseMarker>() != null) return false;
            // Added before the caster lookup, so an effect with no caster is also not tried again.
            effect.gameObject.AddComponent<ReleaseMarker>();
            TeamHolder holder = __instance.GetComponentInParent<TeamHolder>();
            Unit caster = null;
            // Prefers the unit under the spawner's root, so the aura belongs to whoever spawned
            // the effect. Otherwise it falls back to a Unit above the explosion.
            if (holder != null && holder.spawner != null) caster = holder.spawner.transform.root.GetComponentInChildren<Unit>();
            if (caster == null) caster = __instance.GetComponentInParent<Unit>();
            if (caster == null || caster.data == null) { DeathAuraBootstrap.Log.LogWarning("DeathAura_Effect has no caster; skipping damage to avoid hitting the wrong team."); return false; }
            // If a runner is already active, a new activation is ignored rather than restarting
            // its ten-second clock.
            if (caster.GetComponent<AuraRunner>() == null) caster.gameObject.AddComponent<AuraRunner>().Begin(caster);
            return false;
        }
    }
    public sealed class ReleaseMarker : MonoBehaviour { }
    public sealed class AuraRunner : MonoBehaviour
    {
        private readonly AuraClock clock = new();
        private readonly List<Unit> targets = new(64);
        private readonly Stopwatch timer = new();
        private Unit caster;
        /// <summary>
        /// nextReport starts at zero, so the first Update writes a performance line right away.
        /// </summary>
        private float started, nextReport;
        private double scanMs, damageMs;
        private int hits, ticks;
        private float worstFrame;
        /// <summary>
        /// The hit, timing, frame and catch-up fields hold values for one report and are cleared
        /// after each log line.
        /// </summary>
        private int maxDue;

        public void Begin(Unit unit)
        {
            caster = unit;
            started = Time.time;
            // Only units in range at activation get lifted. Units that enter later are damaged but
            // not lifted.
            CollectTargets();
            foreach (Unit other in targets)
                if (other.GetComponent<LiftController>() == null) other.gameObject.AddComponent<LiftController>().Begin(other);
            DeathAuraBootstrap.Log.LogInfo("Death Aura activated by " + caster.name);
        }

        private void CollectTargets()
        {
            targets.Clear();
            // With no caster or world the list stays empty, so that frame's ticks deal no damage.
            if (caster == null || caster.data == null || World.Active is null) return;
            Vector3 origin = caster.data.mainRig != null ? caster.data.mainRig.position : caster.transform.position;
            List<Unit> units = World.Active.GetOrCreateManager<Landfall.TABS.AI.Systems.TeamSystem>().GetAllUnits();
            for (int i = 0; i < units.Count; i++)
            {
                Unit other = units[i];
                if (other == null || !other.isActiveAndEnabled || other == caster || other.Team == caster.Team || other.data == null || other.data.Dead) continue;
                Vector3 p = other.data.mainRig != null ? other.data.mainRig.position : other.transform.position;
                // Compares squared distances to avoid a square root. A radius of 30 gives a limit
                // of 900.
                if ((p - origin).sqrMagnitude <= AuraRules.Radius * AuraRules.Radius) targets.Add(other);
            }
        }

        void Update()
        {
            // The caster's death ends the aura early. LiftControllers already attached carry on by
            // themselves.
            if (caster == null || caster.data == null || caster.data.Dead) { Destroy(this); return; }
            worstFrame = Mathf.Max(worstFrame, Time.unscaledDeltaTime * 1000f);
            // Time is measured from Begin. If the first frame lands at 0.8 s, thresholds 0.25, 0.5
            // and 0.75 are passed, so due is 3.
            int due = clock.Advance(Time.time - started);
            maxDue = Mathf.Max(maxDue, due);
            if (due > 0)
            {
                // One scan per frame however many ticks are due, so catch-up ticks all hit the
                // same list.
                timer.Restart(); CollectTargets(); timer.Stop(); scanMs += timer.Elapsed.TotalMilliseconds;
                timer.Restart();
                // Each due tick deals full damage, so a target in range throughout takes all 40
                // ticks whatever the frame rate.
                for (int tick = 0; tick < due; tick++)
                    foreach (Unit target in targets)
                    {
                        // Skips targets killed by an earlier tick in this same frame.
                        if (target == null || target.data == null || target.data.Dead) continue;
                        HealthHandler health = target.data.GetComponent<HealthHandler>();
                        // For example, a target with 1000 max health takes 77.25 per tick.
                        if (health != null) { health.TakeDamage(AuraRules.Damage(target.data.maxHealth), Vector3.zero, caster, DamageType.None); hits++; }
                    }
                timer.Stop(); damageMs += timer.Elapsed.TotalMilliseconds; ticks += due;
            }
            // Logs at most once per real second, plus a final line on the frame the clock
            // finishes.
            if (Time.realtimeSinceStartup >= nextReport || clock.Finished)
            {
                nextReport = Time.realtimeSinceStartup + 1f;
                DeathAuraBootstrap.Log.LogInfo($"AuraPerf caster={caster.GetInstanceID()} elapsed={Time.time - started:F2} ticks={ticks} targets={targets.Count} hits={hits} scanMs={scanMs:F2} damageMs={damageMs:F2} worstFrameMs={worstFrame:F1} catchUp={maxDue} lifts={LiftController.ActiveCount}");
                hits = 0; scanMs = 0; damageMs = 0; worstFrame = 0; maxDue = 0;
            }
            // Finished after 40 ticks of 0.25 s, which is 10 s of game time.
            if (clock.Finished) Destroy(this);
        }
    }
    public sealed class LiftController : MonoBehaviour
    {
        /// <summary>
        /// Counts enabled controllers across all units. Destroy triggers OnDisable, so removed
        /// controllers are subtracted.
        /// </summary>
        internal static int ActiveCount;
        private Unit unit;
        private Rigidbody[] rigs;
        private float startTime, startHeight;
        private void OnEnable() => ActiveCount++;
        private void OnDisable() => ActiveCount--;
        public void Begin(Unit target)
        {
            // Rigidbodies are gathered once, so parts added to the unit later are not lifted.
            unit = target; rigs = target.GetComponentsInChildren<Rigidbody>(); startTime = Time.time;
            startHeight = target.data.mainRig != null ? target.data.mainRig.position.y : target.transform.position.y;
        }
        private void FixedUpdate()
        {
            // Stops after LiftSeconds, or as soon as the unit dies or loses its main rig.
            if (unit == null || unit.data == null || unit.data.Dead || unit.data.mainRig == null || Time.time - startTime >= AuraRules.LiftSeconds) { Destroy(this); return; }
            Rigidbody main = unit.data.mainRig;
            // Ramps the target height over 0.35 s. At 0.175 s t is 0.5, so the target is 1.5 above
            // the start height.
            float t = Mathf.Clamp01((Time.time - startTime) / 0.35f);
            float target = startHeight + AuraRules.LiftHeight * t;
            // Spring and damper on the main rig's height error, clamped to ±60. At rest 1 m below
            // target this gives 45, and at 2 m it gives 90, clamped to 60.
            float controlled = Mathf.Clamp(45f * (target - main.position.y) - 12f * main.velocity.y, -60f, 60f);
            foreach (Rigidbody rig in rigs)
            {
                if (rig == null || rig.isKinematic) continue;
                // Physics.gravity.y is negative, so negating it cancels gravity. The default -9.81
                // adds +9.81 for rigs that use gravity.
                float gravity = rig.useGravity ? -Physics.gravity.y : 0f;
                // Acceleration mode ignores mass, so every part gets the same upward acceleration
                // and the body rises together.
                rig.AddForce(Vector3.up * (controlled + gravity), ForceMode.Acceleration);
            }
        }
    }
    public static class AuraRules
    {
        /// <summary>
        /// Interval times TickCount, 0.25 times 40, gives the 10 s aura duration.
        /// </summary>
        public const float Radius = 30f, Interval = .25f, LiftSeconds = 5f, LiftHeight = 3f, Cooldown = 15f;
        public const int TickCount = 40;
        /// <summary>
        /// A flat 77 plus 0.025 % of maximum health.
        /// </summary>
        public static float Damage(float maximumHealth) => 77f + maximumHealth * .00025f;
    }
    public sealed class AuraClock
    {
        private int ticks;
        /// <summary>
        /// Advance never goes past TickCount, so equality is enough.
        /// </summary>
        public bool Finished => ticks == AuraRules.TickCount;
        public int Advance(float elapsed)
        {
            int due = 0;
            // Catches up on every interval boundary passed since the last call, and stops at
            // TickCount even if far more time has gone by.
            while (ticks < AuraRules.TickCount && elapsed >= (ticks + 1) * AuraRules.Interval) { ticks++; due++; }
            return due;
        }
    }
    internal static class AbilityRegistration
    {
        /// <summary>
        /// Cached across calls, so a retry skips searching the bundles once the prefab is found.
        /// </summary>
        private static GameObject prefab;
        /// <summary>
        /// Holds the last failure text so repeated identical exceptions are logged only once.
        /// </summary>
        private static string lastError;
        internal static bool TryRegister()
        {
            try
            {
                DatabaseID id = new(DatabaseID._LOCAL_CONTENT, 8500002);
                ContentDatabase db = ContentDatabase.Instance();
                // Returns false quietly while the game databases are not ready yet.
                if (db?.LandfallContentDatabase is null || db.AssetLoader is null) return false;
                if (prefab == null)
                    foreach (AssetBundle loaded in AssetBundle.GetAllLoadedAssetBundles())
                    {
                        if (!string.Equals(loaded.name, "deathaura", StringComparison.OrdinalIgnoreCase)) continue;
                        foreach (GameObject asset in loaded.LoadAllAssets<GameObject>())
                        {
                            var ability = asset.GetComponent<Landfall.TABS.UnitEditor.SpecialAbility>();
                            if (ability == null || ability.Entity is null || !ability.Entity.GUID.Equals(id)) continue;
                            // Two different assets with this ID make the choice ambiguous, so it
                            // throws instead of keeping one of them.
                            if (prefab != null && prefab != asset) throw new InvalidOperationException("Multiple ability prefabs use ID 8500002.");
                            prefab = asset;
                        }
                    }
                if (prefab == null) return false;
                int cooldownConditions = 0;
                foreach (ConditionalEvent toggle in prefab.GetComponentsInChildren<ConditionalEvent>(true))
                    if (toggle.events != null)
                        foreach (ConditionalEventInstance instance in toggle.events)
                        {
                            if (instance == null || instance.conditions == null) continue;
                            foreach (EventCondition condition in instance.conditions)
                            {
                                // Only plain main-cooldown conditions change. Conditions that
                                // count only with a unit in range, or that always reset, keep
                                // their values.
                                if (condition == null || condition.conditionType != EventCondition.ConditionType.MainCooldown || condition.onlyCountWhenUnitInRange || condition.alwaysResetCounter) continue;
                                // Changes the prefab's components in place, so later instances get
                                // a fixed 15 s cooldown with no random extra.
                                condition.value = AuraRules.Cooldown; condition.extraRandomCooldown = 0f; cooldownConditions++;
                            }
                        }
                if (cooldownConditions == 0) DeathAuraBootstrap.Log.LogWarning("Death Aura main cooldown not found in prefab."); else DeathAuraBootstrap.Log.LogInfo("Death Aura main cooldown set to 15s; conditions=" + cooldownConditions);
                // Both dictionaries are private, so they are reached by name through reflection. A
                // renamed field shows up as null below.
                System.Reflection.FieldInfo movesField=typeof(LandfallContentDatabase).GetField("m_combatMoves",System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.NonPublic), assetsField=typeof(AssetLoader).GetField("m_nonStreamableAssets",System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.NonPublic);
                if (movesField is null || assetsField is null) throw new MissingFieldException("Game database registration fields not found.");
                Dictionary<DatabaseID,GameObject> moves = (Dictionary<DatabaseID,GameObject>)movesField.GetValue(db.LandfallContentDatabase);
                Dictionary<DatabaseID,UnityEngine.Object> assets = (Dictionary<DatabaseID,UnityEngine.Object>)assetsField.GetValue(db.AssetLoader);
                if (moves is null || assets is null) return false;
                // Refuses to replace different content under this ID. Registering the same prefab
                // again passes, so repeat calls are harmless.
                if ((moves.TryGetValue(id,out GameObject existing) && existing!=prefab) || (assets.TryGetValue(id,out UnityEngine.Object existingAsset)&& existingAsset!=prefab)) throw new InvalidOperationException("ID 8500002 is already used by different content; no assets overwritten.");
                moves[id]=prefab; assets[id]=prefab;
                // Reads back through the public lookups to confirm the game now resolves the ID to
                // this prefab.
                if (db.LandfallContentDatabase.GetCombatMove(id)!=prefab || db.AssetLoader.GetNonStreamableAsset<GameObject>(id)!=prefab || !db.AssetLoader.Exists(id)) throw new InvalidOperationException("Death Aura database read-back failed.");
                DeathAuraBootstrap.Log.LogInfo("Death Aura registration SUCCESS | ID=8500002 | ModID=-2 | CombatMove=True | AssetLoader=True | Name="+prefab.GetComponent<Landfall.TABS.UnitEditor.SpecialAbility>().Entity.Name);
                return true;
            }
            catch (Exception ex) { string s = ex.ToString(); if (lastError != s) DeathAuraBootstrap.Log.LogError("Death Aura registration failed: " + s); lastError = s; return false; }
        }
    }
}
