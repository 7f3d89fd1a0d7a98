/*
 * Checks the content the plug-in places in the game's database at start. It covers the Abyssal
 * faction's fourteen units in order, the first unit's stats, weapons, projectiles, props and icon,
 * and the game's own prefabs keeping their original damage. It also checks that ModUnit move and
 * clothing lists log and skip names the game lacks. It checks that imported test assets become
 * meshes, materials and icons. Private database tables are read through PluginFixture.Table.
 */
using System.Linq;
using DM;
using Landfall.TABS;
using ObraVel.TABSSimp;
using UnityEngine;
using Xunit;
using static ObraVel.Tests.PluginFixture;

namespace ObraVel.Tests
{
    [Collection("Plugin")]
    public class FactionTests
    {
        [Fact]
        public void StartBuildsTheAbyssalFactionInTheGamesTables()
        {
            // Single throws on zero or several matches, so this also shows the faction was added
            // exactly once.
            Faction abyssal = Table<Faction>("m_factions").Values.Single(f => f.Entity.Name == "Abyssal");
            // Assert.Equal compares the sequences element by element, so both names and order are
            // checked.
            Assert.Equal(new[] { "时光之主", "方舟", "虚空领主", "lucky", "摔跤手", "大厨", "燕双鹰", "鸡腿盾兵", "冰帝", "电光人", "拖把大爷", "精神念师", "玉面手雷王", "橄榄球手" },
                abyssal.Units.Select(u => u.Entity.Name));
            UnitBlueprint timeLord = abyssal.Units[0];
            // The same instance returned by GUID shows the blueprint is registered in the database
            // lookup, not only listed on the faction.
            Assert.Same(timeLord, ContentDatabase.Instance().GetUnitBlueprint(timeLord.Entity.GUID));
            Assert.Equal((700f, 4000), (timeLord.health, timeLord.cost));
            GameObject right = timeLord.RightWeapon;
            // The right-hand weapon must be stored in m_weapons under its own WeaponItem GUID.
            Assert.Same(right, Table<GameObject>("m_weapons")[right.GetComponent<WeaponItem>().Entity.GUID]);
            RangedWeapon ranged = right.GetComponent<RangedWeapon>();
            Assert.Equal(("时光之主右手武器", 20f, 5), (right.name, right.GetComponent<Weapon>().damage, ranged.projectileCount));
            // The projectile is compared by Utilities.GetProperName and carries 50 damage, while
            // the game's own prefab of that name keeps 60 below.
            Assert.Equal(("Plasma Shot", 50f), (Utilities.GetProperName(ranged.projectile.name), ranged.projectile.GetComponent<Projectile>().damage));
            // Index 8 of props and of propColors refer to the same prop.
            Assert.Equal("Banshee Chains", timeLord.props[8].name);
            Assert.Equal(new Color(1f, 1f, 0f), timeLord.propColors[8].colors[0]);
            Assert.Equal(64, timeLord.Entity.Icon.texture.width);
        }

        [Fact]
        public void BuildingUnitsLeavesTheGamesOwnPrefabsAlone()
        {
            GameObject Projectile(string name) => ContentDatabase.Instance().LandfallContentDatabase.GetProjectiles().Single(p => p.name == name);
            // Expected values of the game's own prefabs; together with the mod's 50 and 100 they
            // show the mod's changed values sit on separate objects.
            Assert.Equal(60f, Projectile("Plasma Shot").GetComponent<Projectile>().damage);
            Assert.Equal(400f, Projectile("Beam Shot").GetComponent<Projectile>().damage);
            GameObject chronomancer = ContentDatabase.Instance().LandfallContentDatabase.GetWeapons().Single(w => w.name == "Chronomancer Time Manipulation");
            Assert.Equal(45f, chronomancer.GetComponent<Weapon>().damage);
            Assert.Equal(45f, chronomancer.GetComponent<RangedWeapon>().projectile.GetComponent<Projectile>().damage);
            Assert.Equal(100f, Unit("时光之主").LeftWeapon.GetComponent<RangedWeapon>().projectile.GetComponent<Projectile>().damage);
        }

        [Fact]
        public void NamesTheGameLacksAreLoggedAndSkipped()
        {
            ModUnit unit = new Mod().CreateFaction("Test Faction").NewUnit("Tester");
            string log = Capture(() =>
            {
                // A list mixing a missing name with a real one: the missing one should be logged
                // and dropped, and the real one added.
                unit.Moves.Add("No Such Move", "Enrage");
                unit.Clothes.Add("No Such Prop", "TABG hair 01");
            });
            Assert.Contains("No Such Move", log);
            Assert.Contains("No Such Prop", log);
            // Moves land in objectsToSpawnAsChildren and clothes in props, each holding only the
            // name that exists.
            Assert.Equal(new[] { "Enrage" }, unit.internalObject.objectsToSpawnAsChildren.Select(m => m.name));
            Assert.Equal(new[] { "TABG hair 01" }, unit.internalObject.props.Select(p => p.name));
            Assert.Single(unit.Clothes.List);
        }

        [Fact]
        public void ImportedModAssetsBecomeMeshesAndIcons()
        {
            // Single requires exactly one mesh named "Test Crate"; the second submesh must keep
            // the reversed index order 2, 1, 0.
            Mesh mesh = Resources.FindObjectsOfTypeAll<Mesh>().Single(m => m.name == "Test Crate");
            Assert.Equal(3, mesh.vertices.Length);
            Assert.Equal(2, mesh.subMeshCount);
            Assert.Equal(new[] { 2, 1, 0 }, mesh.GetTriangles(1));
            // Two materials of that name are expected, red then blue, in the order Resources
            // returns them.
            Assert.Equal(new[] { new Color(1f, 0f, 0f), new Color(0f, 0f, 1f) }, Resources.FindObjectsOfTypeAll<Material>().Where(m => m.name == "Test Crate").Select(m => m.color));
            Assert.Equal(64, new Mod().GetIcon("Test Icon").texture.height);
        }
    }
}
