using System.Linq;
using DM;
using Landfall.TABS;
using Landfall.TABS.UnitEditor;
using UnityEngine;
using Xunit;
using static ObraVel.Tests.PluginFixture;

namespace ObraVel.Tests
{
    /// <summary>
    /// Every class in this collection shares the one PluginFixture, started once, so they never run
    /// in parallel and they see the same game tables.
    /// </summary>
    [Collection("Plugin")]
    public class BundleTests
    {
        private readonly PluginFixture plugin;

        public BundleTests(PluginFixture plugin)
        {
            this.plugin = plugin;
        }

        /// <summary>
        /// A move counts as registered only when both the content database and the asset loader
        /// return the same object.
        /// </summary>
        private static GameObject Move(int id)
        {
            DatabaseID guid = new DatabaseID(DatabaseID._LOCAL_CONTENT, id);
            GameObject move = ContentDatabase.Instance().LandfallContentDatabase.GetCombatMove(guid);
            Assert.Same(move, ContentDatabase.Instance().AssetLoader.GetNonStreamableAsset<GameObject>(guid));
            return move;
        }

        [Fact]
        public void BundleMovesAreRegisteredAndGivenToTheirUnits()
        {
            Assert.Contains(Move(8500001), Unit("橄榄球手").objectsToSpawnAsChildren);
            Assert.Contains(Move(8500003), Unit("冰帝").objectsToSpawnAsChildren);
            GameObject deathAura = Move(8500002);
            Assert.Contains(deathAura, Unit("精神念师").objectsToSpawnAsChildren);
            EventCondition main = deathAura.GetComponent<ConditionalEvent>().events[0].conditions[0];
            // The first condition keeps its 15 and gets no random extra cooldown.
            Assert.Equal((15f, 0f), (main.value, main.extraRandomCooldown));
        }

        [Fact]
        public void RangeGatedAndResettingCooldownsKeepTheirValues()
        {
            EventCondition[] conditions = Move(8500002).GetComponent<ConditionalEvent>().events[0].conditions;
            // The range-gated and resetting conditions after the first one keep 4 and 3.
            Assert.Equal(new[] { 4f, 3f }, conditions.Skip(1).Select(c => c.value));
        }

        [Fact]
        public void SummonSpawnersPointAtLiveBlueprintsUnlessRandom()
        {
            UnitSpawner[] spawners = Move(8500003).GetComponentsInChildren<UnitSpawner>(true);
            UnitBlueprint banshee = ContentDatabase.Instance().LandfallContentDatabase.GetUnitBlueprints().Single(u => u.Entity.Name == "Banshee");
            Assert.Same(banshee, spawners[0].unitBlueprint);
            // The random spawner still holds a blueprint with mod ID 7 rather than a live one.
            Assert.Equal(7, spawners[1].unitBlueprint.Entity.GUID.m_modID);
        }

        [Fact]
        public void ASummonIdHeldByAnotherObjectIsRefusedAndItsBundleContentSkipped()
        {
            Assert.Equal("Abyssal Summon", Move(8500004).name);
            Assert.Contains("Abyssal Summon Copy summon ID conflict", plugin.StartLog);
            // The refused summon's bundle content is skipped, so ID 8300009 has no blueprint.
            Assert.Null(ContentDatabase.Instance().GetUnitBlueprint(new DatabaseID(DatabaseID._LOCAL_CONTENT, 8300009)));
        }

        [Fact]
        public void TheFirstWeaponUnderAGuidWinsAndCrusaderSwordIsRemembered()
        {
            // The first weapon loaded under 8400001 keeps the slot; the later Crusader Sword is
            // logged and skipped.
            Assert.Equal("TME Blade", Table<GameObject>("m_weapons")[new DatabaseID(DatabaseID._LOCAL_CONTENT, 8400001)].name);
            Assert.Contains("武器 GUID 已存在，跳过: Crusader Sword", plugin.StartLog);
            Assert.Contains("已保存 Crusader Sword 引用", plugin.StartLog);
        }

        [Fact]
        public void OnlyContentOfModIdMinusTwoIsRegistered()
        {
            Assert.Contains(Table<Faction>("m_factions").Values, f => f.Entity.Name == "TME Heroes");
            Assert.Contains(Table<UnitBlueprint>("m_unitBlueprints").Values, u => u.Entity.Name == "Deadpool");
            // Factions and units of mod IDs 3 and 7 come from the same bundles but must stay out
            // of the tables.
            Assert.DoesNotContain(Table<Faction>("m_factions").Values, f => f.Entity.GUID.m_modID == 3);
            Assert.DoesNotContain(Table<UnitBlueprint>("m_unitBlueprints").Values, u => u.Entity.GUID.m_modID is 3 or 7);
        }

        [Fact]
        public void AResourceThatIsNotABundleIsLoggedAndTheOthersLoad()
        {
            Assert.Contains("Embedded AssetBundle load failed: ObraVel.Assets.TMEBundles.notabundle.txt", plugin.StartLog);
            // Five bundles load even though the text resource fails.
            Assert.Equal(5, AssetBundle.GetAllLoadedAssetBundles().Count());
        }
    }
}
