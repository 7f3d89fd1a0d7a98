/*
 * Exposes a projectile object's damage, read from its Projectile component on each access, and its
 * local scale. Writes go straight to that object, which for a weapon copy is its own pooled
 * projectile.
 */
using Landfall.TABS;
using UnityEngine;

namespace ObraVel.TABSSimp
{
    public class ModProjectile
    {
        public GameObject internalObject;

        public ModProjectile(GameObject projectile)
        {
            internalObject = projectile;
        }

        public float Damage
        {
            get => internalObject.GetComponent<Projectile>().damage;
            set => internalObject.GetComponent<Projectile>().damage = value;
        }

        public Vector3 Scale
        {
            get => internalObject.transform.localScale;
            set => internalObject.transform.localScale = value;
        }
    }
}
