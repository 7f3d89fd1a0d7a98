// Stand-in for the game's battle side: units, their data and health, teams, the explosion effect and
// the team system. UnitBlueprint.Spawn is the host's own doing: the game spawning a unit.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Landfall.TABS.AI.Components;
using UnityEngine;

namespace Landfall.TABS.AI.Components
{
    public enum Team { Red, Blue }
}

namespace Landfall.TABS.AI.Systems
{
    public class TeamSystem
    {
        public List<Unit> GetAllUnits() => Object.FindObjectsOfType<Unit>().ToList();
    }
}

namespace Landfall.TABS
{
    public enum DamageType { None }

    public partial class UnitBlueprint
    {
        /// <summary>The host's own doing: a unit of this blueprint, its main rig at <paramref name="position"/>.</summary>
        public Unit Spawn(Vector3 position, Team team)
        {
            GameObject root = new GameObject(Entity.Name);
            root.transform.position = position;
            DataHandler data = root.AddComponent<DataHandler>();
            data.mainRig = root.AddComponent<Rigidbody>();
            data.health = data.maxHealth = health;
            root.AddComponent<HealthHandler>();
            Unit unit = root.AddComponent<Unit>();
            unit.data = data;
            unit.Team = team;
            return unit;
        }
    }

    public class Unit : MonoBehaviour
    {
        public DataHandler data;
        public Team Team;
    }

    public class DataHandler : MonoBehaviour
    {
        public Rigidbody mainRig;
        public float health;
        public float maxHealth;
        public bool Dead;
    }

    public class HealthHandler : MonoBehaviour
    {
        public void TakeDamage(float damage, Vector3 direction, Unit damager, DamageType damageType)
        {
            DataHandler data = GetComponent<DataHandler>();
            if (data.Dead) return;
            data.health -= damage;
            if (data.health <= 0f)
            {
                data.health = 0f;
                data.Dead = true;
            }
        }
    }

    public class TeamHolder : MonoBehaviour
    {
        public GameObject spawner;
    }

    public class Explosion : MonoBehaviour
    {
        public float radius = 5f;
        public float damage = 100f;

        /// <summary>The game's own effect: damages every live unit within the radius.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Explode()
        {
            foreach (Unit unit in Object.FindObjectsOfType<Unit>())
                if (!unit.data.Dead && (unit.data.mainRig.position - transform.position).sqrMagnitude <= radius * radius)
                    unit.data.GetComponent<HealthHandler>().TakeDamage(damage, Vector3.zero, null, DamageType.None);
        }
    }
}
