/*
 * Tests the death aura in the running game. Each test spawns Banshee units with a fixed health
 * pool, builds an effect object with an Explosion child, explodes it and runs frames. It then
 * checks enemy health, lift height, and that the runner and lift controllers have been removed.
 * The constructor and Dispose both destroy every Unit that Resources finds, so units never carry
 * over between tests.
 */
using System;
using Landfall.TABS;
using Landfall.TABS.AI.Components;
using ObraVel.DeathAura;
using UnityEngine;
using Xunit;
using static ObraVel.Tests.PluginFixture;
using Object = UnityEngine.Object;

namespace ObraVel.Tests
{
    /// <summary>The game's part: units spawned from blueprints, an effect placed and exploded, frames.</summary>
    [Collection("Plugin")]
    public class DeathAuraTests : IDisposable
    {
        /// <summary>
        /// Set as both health and maximum health on every spawned unit, and the damage assertions
        /// are written as this value minus a count of AuraRules.Damage(Health) ticks.
        /// </summary>
        private const float Health = 10000f;

        /// <summary>
        /// Calling Dispose here clears units left by the fixture or earlier tests before this test
        /// spawns its own.
        /// </summary>
        public DeathAuraTests() => Dispose();

        public void Dispose()
        {
            foreach (Unit unit in Resources.FindObjectsOfTypeAll<Unit>()) Object.Destroy(unit.gameObject);
        }

        private static Unit Spawn(float x, Team team)
        {
            // Units differ only in x, so x gives the distance the tests rely on: 5 and 10 are near
            // the caster at 0, while 40 and 50 are far.
            Unit unit = Unit("Banshee").Spawn(new Vector3(x, 0f, 0f), team);
            unit.data.health = unit.data.maxHealth = Health;
            return unit;
        }

        /// <summary>
        /// Builds effect -&gt; "Blast" with the Explosion on the child, so the name sits on the
        /// Explosion's parent; tests change that name to pick between the aura and the game's own
        /// explosion.
        /// </summary>
        private static Explosion Effect(Transform parent, string name = "DeathAura_Effect(Clone)")
        {
            GameObject effect = new GameObject(name);
            effect.transform.SetParent(parent);
            GameObject blast = new GameObject("Blast");
            blast.transform.SetParent(effect.transform);
            return blast.AddComponent<Explosion>();
        }

        [Fact]
        public void TheAuraDamagesAndLiftsNearbyEnemiesForTenSeconds()
        {
            // The ally shares the caster's team at 5, and the far unit is an enemy at 40, so only
            // the enemy at 10 should be hit.
            Unit caster = Spawn(0f, Team.Red), enemy = Spawn(10f, Team.Blue), ally = Spawn(5f, Team.Red), far = Spawn(40f, Team.Blue);
            Effect(caster.transform).Explode();
            Frames(50);
            // After 50 frames the enemy's rig is expected to be held about 3 units up.
            Assert.InRange(enemy.data.mainRig.position.y, 2.8f, 3.2f);
            // 510 frames in all; the expected health equals exactly 40 ticks of damage, so the
            // aura must not tick past 40.
            Frames(460);
            Assert.Equal(Health - 40 * AuraRules.Damage(Health), enemy.data.health, 2);
            Assert.Equal((Health, Health), (ally.data.health, far.data.health));
            Assert.Null(caster.GetComponent<AuraRunner>());
            Assert.Equal(0, LiftController.ActiveCount);
        }

        [Fact]
        public void TheCasterIsFoundThroughTheSpawnerAndReleasesOnce()
        {
            Unit caster = Spawn(0f, Team.Red), enemy = Spawn(10f, Team.Blue);
            // Has no parent, so the caster is reachable only through the TeamHolder spawner set on
            // the effect object.
            Explosion explosion = Effect(null, "DeathAura_Effect");
            explosion.transform.parent.gameObject.AddComponent<TeamHolder>().spawner = caster.gameObject;
            explosion.Explode();
            explosion.Explode();
            // Three explosions in all, two from the spawner-linked effect and one under the
            // caster, yet exactly one AuraRunner may exist in the caster's hierarchy.
            Effect(caster.transform).Explode();
            Assert.Single(caster.GetComponentsInChildren<AuraRunner>());
            Frames(51);
            // 51 frames give 4 ticks, the amount a single aura would deal, so duplicate explosions
            // add no damage.
            Assert.Equal(Health - 4 * AuraRules.Damage(Health), enemy.data.health, 2);
        }

        [Fact]
        public void AnEffectWithNoCasterDoesNothing()
        {
            Unit enemy = Spawn(0f, Team.Blue);
            // The explosion runs inside Capture, so its console output can be checked for the
            // missing-caster message.
            string log = Capture(() => Effect(null).Explode());
            Frames(50);
            Assert.Contains("DeathAura_Effect has no caster", log);
            Assert.Equal(Health, enemy.data.health);
            Assert.Null(enemy.GetComponent<LiftController>());
        }

        [Fact]
        public void OtherExplosionsRunTheGamesOwnDamage()
        {
            Unit enemy = Spawn(0f, Team.Blue);
            Effect(null, "Grenade").Explode();
            // A name other than the aura's leaves the plain Explosion to deal its own 100 damage.
            Assert.Equal(Health - 100f, enemy.data.health);
        }

        [Fact]
        public void TheClockCatchesUpAfterALongFrameAndStopsAtForty()
        {
            AuraClock clock = new AuraClock();
            // 0.8 seconds yields 3 ticks; a 60-second step then yields only the 37 still owed to
            // reach 40, and any later step yields none.
            Assert.Equal(3, clock.Advance(0.8f));
            Assert.Equal(37, clock.Advance(60f));
            Assert.True(clock.Finished);
            Assert.Equal(0, clock.Advance(90f));
        }

        [Fact]
        public void TheRunnerStopsWhenItsCasterDies()
        {
            Unit caster = Spawn(0f, Team.Red), enemy = Spawn(10f, Team.Blue);
            Effect(caster.transform).Explode();
            Frames(50);
            float health = enemy.data.health;
            // Marked dead between two 50-frame runs; health must not change in the second run.
            caster.data.Dead = true;
            Frames(50);
            Assert.Equal(health, enemy.data.health);
            Assert.Null(caster.GetComponent<AuraRunner>());
        }

        [Fact]
        public void AnEnemyThatWalksInLaterIsDamagedButNotLifted()
        {
            Unit caster = Spawn(0f, Team.Red), enemy = Spawn(50f, Team.Blue);
            Effect(caster.transform).Explode();
            Frames(10);
            // Starts at 50, outside range, and is moved to 10 after 10 frames: it should be
            // damaged but never given a LiftController.
            enemy.transform.position = new Vector3(10f, 0f, 0f);
            Frames(50);
            Assert.True(enemy.data.health < Health);
            Assert.Null(enemy.GetComponent<LiftController>());
        }
    }
}
