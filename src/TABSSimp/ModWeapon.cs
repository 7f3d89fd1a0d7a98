/*
 * Wraps a weapon object for mod code: ModWeapon edits its Weapon stats and scale, and ModRanged
 * edits its RangedWeapon settings. The constructor swaps a ranged weapon's shared projectile for a
 * pooled clone, so projectile edits made afterwards do not touch the original. When register is
 * set, the constructor also names the WeaponItem after the object and adds the weapon to the
 * weapon table.
 */
using Landfall.TABS;
using UnityEngine;

namespace ObraVel.TABSSimp
{
    public class ModWeapon
    {
        public GameObject internalObject;
        private readonly Weapon weapon;

        /// <summary>
        /// Wraps a copy of a weapon. A ranged copy still fires the original's projectile, so it gets
        /// a copy of its own; <paramref name="register"/> adds the weapon to the game's weapon table.
        /// </summary>
        public ModWeapon(GameObject weaponObject, bool register)
        {
            internalObject = weaponObject;
            weapon = weaponObject.GetComponent<Weapon>();
            RangedWeapon ranged = weaponObject.GetComponent<RangedWeapon>();
            if (ranged != null && ranged.projectile != null) ranged.projectile = Mod.CloneAndPoolObject(ranged.projectile);
            // For a weapon without a RangedWeapon, Ranged wraps null, so its members are for
            // ranged weapons only.
            Ranged = new ModRanged(ranged);
            if (!register) return;
            // Registration needs a WeaponItem on the object. Its entity name is copied from the
            // object's current name, so the weapon must be renamed before it is constructed, as
            // CreateWeapon does.
            WeaponItem item = weaponObject.GetComponent<WeaponItem>();
            item.Entity.Name = weaponObject.name;
            item.Entity.GUID = Mod.Register("m_weapons", weaponObject);
        }

        public ModRanged Ranged { get; }

        public float Cooldown
        {
            get => weapon.cooldown;
            set => weapon.cooldown = value;
        }

        public float AttackRange
        {
            get => weapon.range;
            set => weapon.range = value;
        }

        public bool StartCooldown
        {
            get => weapon.startsOnCooldown;
            set => weapon.startsOnCooldown = value;
        }

        public float Damage
        {
            get => weapon.damage;
            set => weapon.damage = value;
        }

        public float Force
        {
            get => weapon.force;
            set => weapon.force = value;
        }

        public float AttackSpeed
        {
            get => weapon.attackSpeed;
            set => weapon.attackSpeed = value;
        }

        public Vector3 Scale
        {
            get => internalObject.transform.localScale;
            set => internalObject.transform.localScale = value;
        }
    }

    public class ModRanged
    {
        private readonly RangedWeapon ranged;

        public ModRanged(RangedWeapon ranged)
        {
            this.ranged = ranged;
        }

        public ModProjectile Projectile
        {
            // Each read makes a new wrapper around the current projectile object, not a copy of
            // it. Setting stores the given object without cloning it, so edits through that object
            // reach every weapon that uses it.
            get => new ModProjectile(ranged.projectile);
            set => ranged.projectile = value.internalObject;
        }

        public int ProjectileAmount
        {
            get => ranged.projectileCount;
            set => ranged.projectileCount = value;
        }

        public float Spread
        {
            get => ranged.spread;
            set => ranged.spread = value;
        }

        public float Recoil
        {
            get => ranged.recoil;
            set => ranged.recoil = value;
        }

        public int Ammo
        {
            get => ranged.ammo;
            set => ranged.ammo = value;
        }
    }
}
