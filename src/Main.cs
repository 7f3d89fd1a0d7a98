/*
 * Builds a custom faction and its units when the mod object is constructed, after first loading
 * asset bundles embedded in the assembly. The bundles supply weapons, three special-ability
 * prefabs with fixed local IDs, unit blueprints and factions. These are written straight into the
 * game's private content tables through reflection. Each unit is then assembled from game
 * templates plus the ability prefabs found during loading, which live in instance fields, so
 * bundle loading must finish before any unit is built. A persistent LocalizationHost component
 * waits until the Localizer's private table holds all nine languages. It then writes translated
 * names for the moves, units and faction, and keeps switching matching unit and faction buttons
 * over to localized text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using ObraVel.TABSSimp;
using DM;
using Landfall.TABS;
using Landfall.TABS.AI.Components;
using Landfall.TABS.AI;
using Landfall.TABS.UnitEditor;
using UnityEngine;


namespace ObraVel
{
    /// <summary>
    /// All registration runs from the constructor; the other members are helpers it calls, plus the
    /// localization component it starts on a persistent GameObject.
    /// </summary>
    public class Main : ObraVel.TABSSimp.Mod
    {
        /// <summary>
        /// Prefab of the summon ability with ID 8500003. It stays null unless RegisterUnitySummons
        /// registers it, and the ice emperor gets this extra move only when it is set.
        /// </summary>
        private GameObject unityIceEmperorCall;
        /// <summary>
        /// Prefab of the summon ability with ID 8500004, set by RegisterUnitySummons; the
        /// constructor only checks it for null and logs an error.
        /// </summary>
        private GameObject unityAbyssalSummon;
        /// <summary>
        /// Ability prefab with ID 8500001. It is set from a bundle by RegisterUnityFootballCharge,
        /// or from the child list of blueprint 8300001. Once it holds a prefab,
        /// RegisterUnityFootballCharge skips any different prefab carrying the same ID.
        /// </summary>
        private GameObject unityFootballCharge;
        /// <summary>
        /// Reference to the bundle weapon whose entity name is exactly "Crusader Sword";
        /// RegisterTMEWeapons stores it.
        /// </summary>
        private GameObject crusaderSword;

        public Main()
        {
            // Writes every embedded resource name to the log, so the exact manifest names that
            // LoadEmbeddedSprite and the TMEBundles prefix filter must match can be read off at
            // startup.
            Assembly asm = Assembly.GetExecutingAssembly();
            foreach (string res in asm.GetManifestResourceNames())
            {
                Debug.Log($"[ObraVel] DLL资源 = {res}");
            }

            // The host is marked DontDestroyOnLoad so its coroutines keep running across scene
            // loads; Unity calls the component's Start on a later frame, after the constructor has
            // returned.
            GameObject localizationHost = new GameObject("ObraVel_LocalizationHost");
            UnityEngine.Object.DontDestroyOnLoad(localizationHost);
            localizationHost.AddComponent<LocalizationHost>();
            Debug.Log("[ObraVel] LocalizationHost 已启动");

            Debug.Log("========== OBRAVEL TEST 123456 ==========");

            comment = "CHANGE THIS TO FALSE BEFORE RELEASING YOUR MOD!!!";

            DEV_MODE = false;

            // Must run before any unit below is built: it fills unityIceEmperorCall,
            // unityAbyssalSummon and unityFootballCharge, which the null checks below and the ice
            // emperor and football player setups read.
            LoadTMEWeaponBundles();

            // Called after the bundles are registered and before the faction or any unit is
            // created.
            DeathAura.DeathAuraBootstrap.Initialize();

            // Every unit below is created on this faction. The string "Abyssal" is also the locale
            // ID that RegisterFactionButtons matches and a key written by
            // RegisterMoveLocalization.
            ModFaction Abyssal = CreateFaction("Abyssal");
            Abyssal.Icon = GetIcon("Cheerleader");
            Abyssal.Color("#FFFF00");
            // Both checks only log. The constructor carries on, and any unit that would use a
            // missing prefab is simply built without that move.
            if (unityIceEmperorCall == null) Debug.LogError("[ObraVel] IceEmperor Call 8500003 missing; check embedded iceemperor call bundle.");
            if (unityAbyssalSummon == null) Debug.LogError("[ObraVel] Abyssal Summon 8500004 missing; check embedded abyssal summon bundle.");

            // Each name passed to NewUnit also appears as a key in RegisterMoveLocalization.
            // OnUnitButtonSpawned uses the blueprint's entity name as the locale key, so the two
            // must stay equal for a translation to be found.
            ModUnit timeLord = Abyssal.NewUnit("时光之主");
            // Sprite names are full manifest names. A name that does not match logs an error
            // inside LoadEmbeddedSprite and leaves the icon null.
            timeLord.Icon = LoadEmbeddedSprite("ObraVel.Assets.Sprites.TimeLord.png");
            timeLord.Health = 700f;
            timeLord.Cost = 4000;
            timeLord.Size = 1.2f;
            timeLord.Mass = 1.5f;
            timeLord.Speed = 1.5f;
            timeLord.TwoHanded = false;
            // The voice path has the form "category/effect". The VocalPathData fields below repeat
            // the same category and effect separately, so changing the voice means updating both
            // places.
            timeLord.Voice.Alive = "Fantasy Light Attack Vocals/TimeNinjaTransformed";
            timeLord.Voice.Death = "Fantasy Light Death Vocals/TimeNinjaTransformed";
            timeLord.Voice.Pitch = 1f;
            timeLord.internalObject.VocalPathData.Category = "Fantasy Light Attack Vocals";
            timeLord.internalObject.VocalPathData.Effect = "TimeNinjaTransformed";
            timeLord.internalObject.VocalPathData.EffectPitch = 1f;
            timeLord.internalObject.VocalPathData.EffectVolume = 1f;

            // 时光之主右手武器
            ModWeapon timeLordRight = CreateWeapon("时光之主右手武器", "Throw Dark Peasant");
            // Right hand starts from the dark peasant throw template and is given the plasma shot
            // projectile below, five projectiles per attack with spread 15, recoil 1 and ammo 1.
            timeLordRight.Cooldown = 1f;
            timeLordRight.AttackRange = 15f;
            timeLordRight.StartCooldown = false;
            timeLordRight.Damage = 20f;
            // The projectile is replaced before its damage is set, so the 50 damage applies to the
            // plasma shot rather than to the template's own projectile.
            timeLordRight.Ranged.Projectile = GetProjectile("Plasma Shot");
            timeLordRight.Ranged.Projectile.Damage = 50f;
            timeLordRight.Force = 30f;
            timeLordRight.Ranged.ProjectileAmount = 5;
            timeLordRight.Ranged.Spread = 15f;
            timeLordRight.Ranged.Recoil = 1f;
            timeLordRight.Ranged.Ammo = 1;

            // 时光之主左手武器
            ModWeapon timeLordLeft = CreateWeapon("时光之主左手武器", "Chronomancer Time Manipulation");
            timeLordLeft.Cooldown = 1f;
            timeLordLeft.AttackRange = 18f;
            timeLordLeft.StartCooldown = false;
            timeLordLeft.Damage = 50f;
            // No projectile is assigned for this hand, so this damage goes to whatever projectile
            // the time manipulation template already carries.
            timeLordLeft.Ranged.Projectile.Damage = 100f;
            timeLordLeft.Force = 100f;

            timeLord.RightWeapon = timeLordRight;
            timeLord.LeftWeapon = timeLordLeft;

            timeLordLeft.AttackSpeed = 2f;   // 时光秒针（左手远程）
            timeLordRight.AttackSpeed = 1f; // 时光表针（右手近战）

            // Eleven items. The ColorInternal calls below pick items by position in this list,
            // counted from zero in the order given. Index 8 is "Banshee Chains", 9 is "Spooky cape
            // 03" and 10 is "Fantasy Evil shirt torn 00". Inserting a name earlier shifts which
            // item each call recolours.
            timeLord.Clothes.Add("Fantasy Good necklace 00", "Fantasy Good gloria 00", "Fantasy Good shoulders 00", "Fantasy Good wrist guard 01", "Fantasy Good pants 04", "Fantasy Good leg rings 00", "Fantasy Good shoes 03", "TABG hair 01", "Banshee Chains", "Spooky cape 03", "Fantasy Evil shirt torn 00");
            timeLord.Clothes.List[8].ColorInternal(0, Utilities.HexColor("#FFFF00"));
            

            timeLord.Clothes.List[9].ColorInternal(0, Utilities.HexColor("#FFFFFF"));

            timeLord.Clothes.List[10].ColorInternal(0, Utilities.HexColor("#FFFFFF"));

            timeLord.Moves.Add(
                "Melee Dodge",
                "Chronomancer Dial",
                "Solar Maelstrom",
                "Enrage"
                );

        // ==================== 方舟 Unit ====================
        ModUnit ark = Abyssal.NewUnit("方舟");
            ark.Icon = LoadEmbeddedSprite("ObraVel.Assets.Sprites.ark.png");
        // Logs the multiplier the new blueprint starts with, before any stat below is changed;
        // this is the only place in the file where damageMultiplier is read rather than set.
        Debug.Log($"ark. DamageMultiplier = {ark.internalObject.damageMultiplier}");
        ark.Health = 1000f;
            ark.Mass = 3f;
            ark.Speed = 1.2f;
            ark.Size = 1.2f;
            ark.TwoHanded = false;
            ark.Cost = 3000;

            // 声音
            ark.Voice.Alive = "Legacy Attack Vocals/Pharaoh";
            ark.Voice.Death = "Legacy Death Vocals/Pharaoh";
            ark.Voice.Pitch = 1f;
            ark.internalObject.VocalPathData.Category = "Legacy Attack Vocals";
            ark.internalObject.VocalPathData.Effect = "Pharaoh";
            ark.internalObject.VocalPathData.EffectPitch = 1f;
            ark.internalObject.VocalPathData.EffectVolume = 1f;



            // ==================== 方舟武器 ====================
            // 右手：圣象矛投掷（远程，3个）
            ModWeapon arkRight = CreateWeapon("方舟右手武器", "Sacred Elephant Spear Throw");
            // Both hands use thrown templates with range 25, cooldown 1 and no projectile swap.
            // Only damage differs: 360 on the spear hand and 80 on the thunderbolt hand.
            arkRight.Cooldown = 1f;
            arkRight.AttackRange = 25f;
            arkRight.StartCooldown = false;
            arkRight.Damage = 360f;
            // 左手：雷霆矛投掷（远程，3个）
            ModWeapon arkLeft = CreateWeapon("方舟左手武器", "Thunderbolt Throw");
            arkLeft.Cooldown = 1f;
            arkLeft.AttackRange = 25f;
            arkLeft.StartCooldown = false;
            arkLeft.Damage = 80f;

            arkRight.AttackSpeed = 1.5f; // 提升投掷频率（改成2.5即可）
            arkLeft.AttackSpeed = 1.5f;  // 提升投掷频率（改成2.5即可）

            ark.RightWeapon = arkRight;
            ark.LeftWeapon = arkLeft;

            // ==================== 服装 ====================
            // 手腕护罩
            ark.Clothes.Add("Fantasy Good wrist guards 02", "Renaissance hair 00","Turban 001", "Pirate pants 01", "Japanese leg wraps 00", "Fantasy Good leg guard 00", "Legacy shoes 00", "TABG carolean uniform 00", "Super Peasant Eyes");
            // Nine items indexed in order. Index 3 is "Pirate pants 01" and 7 is "TABG carolean
            // uniform 00", which gets four separately set colour indices (0, 2, 5 and 6). Indices
            // 0 to 2 and 8 keep their defaults.
            ark.Clothes.List[3].ColorInternal(0, Utilities.HexColor("#FFFFFF"));

            ark.Clothes.List[4].ColorInternal(0, Utilities.HexColor("#FFFFFF"));

            ark.Clothes.List[5].ColorInternal(0, Utilities.HexColor("#FFFFFF"));

            ark.Clothes.List[6].ColorInternal(0, Utilities.HexColor("#FFFFFF"));

            ark.Clothes.List[7].ColorInternal(0, Utilities.HexColor("#FFFFFF"));

            ark.Clothes.List[7].ColorInternal(2, Utilities.HexColor("#FFFFFF"));
            

            ark.Clothes.List[7].ColorInternal(5, Utilities.HexColor("#333333"));

            ark.Clothes.List[7].ColorInternal(6, Utilities.HexColor("#FFFFFF"));




            ark.Moves.Add(
                 "Ice Arena",
                "Thor Lightning",
                "Fire Wave",
                "Shogun Dodge",
                "Pirate Kick"
                );

            // ==================== 虚空领主 ====================
            ModUnit voidLord = Abyssal.NewUnit("虚空领主");
            voidLord.Icon = LoadEmbeddedSprite("ObraVel.Assets.Sprites.voidLord.png");
            // The only unit here given a different base, "Void Monarch 2"; all other units keep
            // the base NewUnit starts them with.
            voidLord.Base = GetBase("Void Monarch 2");
            voidLord.internalObject.damageMultiplier = 1f;
            voidLord.Health = 2000f;
            voidLord.Mass = 5f;
            voidLord.Speed = 1f;
            voidLord.Size = 2f;
            voidLord.TwoHanded = false;
            voidLord.Cost = 7000;
            // Unit-wide attack speed multiplier of 1.5 and weapon separation of 0.5, both written
            // on the internal blueprint object rather than through a ModUnit property.
            voidLord.internalObject.attackSpeedMultiplier = 1.5f;
            voidLord.internalObject.weaponSeparation = 0.5f;

            // 声音（已确认存在）
            voidLord.Voice.Alive = "Fantasy Dark Attack Vocals/DarkKingMonster";
            voidLord.Voice.Death = "Fantasy Dark Death Vocals/DarkKingMonster";
            voidLord.Voice.Pitch = 1f;
            voidLord.internalObject.VocalPathData.Category = "Fantasy Dark Attack Vocals";
            voidLord.internalObject.VocalPathData.Effect = "DarkKingMonster";
            voidLord.internalObject.VocalPathData.EffectPitch = 1f;
            voidLord.internalObject.VocalPathData.EffectVolume = 1f;

            // ==================== 武器 ====================
            ModWeapon swordLeft = CreateWeapon("虚空领主左手武器", "Void Monarch Claymore");
            swordLeft.Damage = 200f;
            voidLord.LeftWeapon = swordLeft;

            ModWeapon swordRight = CreateWeapon("虚空领主右手武器", "Void Monarch Claymore");
            swordRight.Damage = 200f;
            voidLord.RightWeapon = swordRight;

            // ==================== 技能 ====================
            voidLord.Moves.Add(
                "Shogun Dodge",
                "Giant Foot Stomp",
                "Void Monarch Dodge",
                "Cavalry Charge",
                "Hover",
                "Hurricane Slash"
            );

            // ==================== 服装 ====================
            voidLord.Clothes.Add(
            "Fantasy Evil crown 01",
            "Fantasy Evil chest armor 01",
            "Fantasy Evil wings 00",
            "Fantasy Evil wings 00",
            "Fantasy Evil kneepad 00",
            "Fantasy Evil pants 01",
            "Knight chest armor 00",
            "Legacy shirt 04",
            "Samurai wrist guard 01",
            "Fantasy Good shoes 04",
            "Fantasy Evil pants 02",
            "Fantasy Evil leg guard 00",
            "Fantasy Good chest piece 00",
            "Fantasy Evil arm guard 00",
            "Neon necklace 00",
            "Viking fur shoulders"
            );

            // Sixteen items indexed in order. Indices 2 and 3 are the two "Fantasy Evil wings 00",
            // 6 is "Knight chest armor 00", 7 is "Legacy shirt 04", 9 is "Fantasy Good shoes 04"
            // and 11 is "Fantasy Evil leg guard 00". Every recolour below sets black or dark grey.
            voidLord.Clothes.List[7].ColorInternal(0, Utilities.HexColor("#333333"));
            voidLord.Clothes.List[7].ColorInternal(1, Utilities.HexColor("#000000"));

            voidLord.Clothes.List[2].ColorInternal(0, Utilities.HexColor("#000000"));
            voidLord.Clothes.List[3].ColorInternal(0, Utilities.HexColor("#000000"));
            voidLord.Clothes.List[7].ColorInternal(2, Utilities.HexColor("#000000"));
            voidLord.Clothes.List[6].ColorInternal(0, Utilities.HexColor("#000000"));
            voidLord.Clothes.List[9].ColorInternal(0, Utilities.HexColor("#000000"));
            voidLord.Clothes.List[11].ColorInternal(0, Utilities.HexColor("#000000"));
            voidLord.Clothes.List[11].ColorInternal(0, Utilities.HexColor("#333333"));


            ModUnit lucky = Abyssal.NewUnit("lucky");
            lucky.Icon = LoadEmbeddedSprite("ObraVel.Assets.Sprites.lucky.png");
            // Lucky is two-handed with only a right-hand weapon; no left weapon is created.
            lucky.internalObject.damageMultiplier = 1f;
            lucky.Health = 600f;
            lucky.Cost = 5555;
            lucky.Size = 1f;
            lucky.Mass = 1.2f;
            lucky.Speed = 1f;
            lucky.TwoHanded = true;
            lucky.internalObject.attackSpeedMultiplier = 0.4f;  // 一枪是4次平A，比较合理

            lucky.Voice.Alive = "Legacy Attack Vocals/Wizard";
            lucky.Voice.Death = "Legacy Death Vocals/Wizard";

            lucky.Voice.Alive = "Legacy Attack Vocals/DarkKingTransformed";
            lucky.Voice.Death = "Legacy Death Vocals/DarkKingTransformed";
            lucky.Voice.Pitch = 1f;
            lucky.internalObject.VocalPathData.Category = "Legacy Attack Vocals";
            lucky.internalObject.VocalPathData.Effect = "Wizard";
            lucky.internalObject.VocalPathData.EffectPitch = 1.2f;
            lucky.internalObject.VocalPathData.EffectVolume = 1f;

            ModWeapon luckyGun = CreateWeapon("lucky右手武器", "AWP");  // 使用基础模板，防止崩溃
            luckyGun.Cooldown = 1f;
            // Range 1000 with a single beam shot of 2500 damage per attack, 4 ammo and recoil 10.
            // This pairs with the unit's 0.4 attack speed multiplier set above.
            luckyGun.AttackRange = 1000f;
            luckyGun.StartCooldown = false;
            luckyGun.Damage = 200f;
            // The beam shot is assigned before its damage is raised, so the 2500 lands on it and
            // not on the template's projectile.
            luckyGun.Ranged.Projectile = GetProjectile("Beam Shot");
            luckyGun.Ranged.Projectile.Damage=2500f;
            luckyGun.Force = 300f;
            luckyGun.Ranged.ProjectileAmount = 1;
            luckyGun.Ranged.Spread = 5f;
            luckyGun.Ranged.Recoil = 10f;
            luckyGun.Ranged.Ammo = 4;
            lucky.RightWeapon = luckyGun;

            luckyGun.AttackSpeed = 1f;  // lucky开枪，长枪

            lucky.Clothes.Add("Medieval shoes 00","Pirate belt 04","TABG helmet 05","TABG vest 05", "TABG hoodie 01", "TABG pants 06", "TABG Marine Helmet 00", "TABG skiimask half 00");

            lucky.Moves.Add(
                "Neon Mass Manipulator Field",
                "Shogun Dodge",
                "Taekwondo Kick"
                );

            ModUnit wrestler = Abyssal.NewUnit("摔跤手");
            wrestler.Health = 160f;
            wrestler.Cost = 200;
            wrestler.Icon = GetIcon("Boxer");
            wrestler.Size = 1.1f;
            wrestler.Mass = 1.5f;
            wrestler.Speed = 1.2f;
            wrestler.TwoHanded = true;

            wrestler.Voice.Alive = "Legacy Attack Vocals/Wizard";
            wrestler.Voice.Death = "Legacy Death Vocals/Wizard";
            wrestler.Voice.Pitch = 1.2f;
            wrestler.internalObject.VocalPathData.Category = "Legacy Attack Vocals";
            wrestler.internalObject.VocalPathData.Effect = "Wizard";
            wrestler.internalObject.VocalPathData.EffectPitch = 1.2f;
            wrestler.internalObject.VocalPathData.EffectVolume = 1f;

            // Both hands use the minotaur grab template with range 2, cooldown 1 and 100 damage
            // each.
            ModWeapon wrestlerRight = CreateWeapon("摔跤手右手武器", "Minotaur Grab");//近战武器

            wrestlerRight.Cooldown = 1f;
            wrestlerRight.AttackRange = 2f;
            wrestlerRight.StartCooldown = false;
            wrestlerRight.Damage = 100f;

            ModWeapon wrestlerLeft = CreateWeapon("摔跤手左手武器", "Minotaur Grab"); //近战武器

            wrestlerLeft.Cooldown = 1f;
            wrestlerLeft.AttackRange = 2f;
            wrestlerLeft.StartCooldown = false;
            wrestlerLeft.Damage = 100f;

            wrestler.RightWeapon = wrestlerRight;
            wrestler.LeftWeapon = wrestlerLeft;
            wrestler.TwoHanded = false;
            wrestlerRight.AttackSpeed = 1f;
            wrestlerLeft.AttackSpeed = 1f;

            wrestler.Clothes.Add("TABG wrestling mask 00", "TABG wrestling outfit 00", "TABG Wrestling boots 00", "Viking belt 002");
            // Index 3 is "Viking belt 002", the last of the four names; its colour indices 0 and 1
            // get two shades of yellow.
            wrestler.Clothes.List[3].ColorInternal(0, Utilities.HexColor("#FFFF00"));
            wrestler.Clothes.List[3].ColorInternal(1, Utilities.HexColor("#FFD700"));

            wrestler.Moves.Add(
                "Halfling Jump",
                "Taekwondo Kick"
                );

            ModUnit chef = Abyssal.NewUnit("大厨");
            chef.Icon = LoadEmbeddedSprite("ObraVel.Assets.Sprites.chef.png");
            chef.Health = 200f;
            chef.Cost = 500;
            chef.Size = 1f;
            chef.Mass = 1f;
            chef.Speed = 1f;
            chef.TwoHanded = false;

            //声音
            chef.Voice.Alive = "Legacy Attack Vocals/FlagBearer";
            chef.Voice.Death = "Legacy Death Vocals/FlagBearer";
            chef.Voice.Pitch = 1f;
            chef.internalObject.VocalPathData.Category = "Legacy Attack Vocals";
            chef.internalObject.VocalPathData.Effect = "FlagBearer";
            chef.internalObject.VocalPathData.EffectPitch = 1f;
            chef.internalObject.VocalPathData.EffectVolume = 1f;

            // ==================== 大厨武器 ====================
            // 右手：锅铲（近战）
            ModWeapon chefRight = CreateWeapon("大厨右手武器", "Spatula");
            chefRight.Cooldown = 1f;
            chefRight.AttackRange = 2f;
            chefRight.StartCooldown = false;
            chefRight.Damage = 100f;
            chefRight.AttackSpeed = 1f;
            // Both hands get the same 0.7 scale on every axis, so the spatula and pot stay in
            // proportion to each other.
            chefRight.Scale = new Vector3(0.7f, 0.7f, 0.7f);

            // 左手：浅锅（近战）
            ModWeapon chefLeft = CreateWeapon("大厨左手武器", "Shallow Pot");
            chefLeft.Cooldown = 1f;
            chefLeft.AttackRange = 2f;
            chefLeft.StartCooldown = false;
            chefLeft.Damage = 100f;
            chefLeft.AttackSpeed = 1f;
            chefLeft.Scale = new Vector3(0.7f, 0.7f, 0.7f);

            chef.RightWeapon = chefRight;
            chef.LeftWeapon = chefLeft;

            // 普通近战，不需要双手标志
            chef.TwoHanded = false;

            // ==================== 服装 ====================
            chef.Clothes.Add("Fantasy Evil shirt and apron 00", "Fantasy Good necklace 00", "TABG pants 04", "TABG boots 01", "Fantasy Good arm wraps 00", "TABG chefs hat 00", "TABG Princess Hair 00"
                );

            // Index 6 is "TABG Princess Hair 00", the last of the seven names.
            chef.Clothes.List[6].ColorInternal(2, Utilities.HexColor("#000000"));

            chef.Moves.Add(
                "Jester Dodge",
                "Fire Wave",
                "Teacher Parry"
                );

            ModUnit yanshuangying = Abyssal.NewUnit("燕双鹰");
            yanshuangying.Icon = LoadEmbeddedSprite("ObraVel.Assets.Sprites.yanshuangying.png");
            // A damage multiplier of 3 is the highest in the faction; the psychic uses 2, the
            // football player 1.3 and the others set here use 1.
            yanshuangying.internalObject.damageMultiplier = 3f;
            yanshuangying.Health = 1000f;
            yanshuangying.Cost = 4000;
            yanshuangying.Size = 1.1f;
            yanshuangying.Mass = 1.5f;
            yanshuangying.Speed = 1f;
            yanshuangying.TwoHanded = false;

            yanshuangying.Voice.Alive = "Western Attack Vocals/Quickdraw";
            yanshuangying.Voice.Death = "Western Death Vocals/Quickdraw";
            yanshuangying.Voice.Pitch = 1.2f;
            yanshuangying.internalObject.VocalPathData.Category = "Western Attack Vocals";
            yanshuangying.internalObject.VocalPathData.Effect = "Quickdraw";
            yanshuangying.internalObject.VocalPathData.EffectPitch = 1f;
            yanshuangying.internalObject.VocalPathData.EffectVolume = 1.2f;

            ModWeapon syRight = CreateWeapon("燕双鹰右手远程武器", "Revolver Quickdraw");
            // Cooldown 0.1 and AttackSpeed 4 are the lowest cooldown and highest attack speed of
            // any weapon built here. They combine with 15 ammo and 3 projectiles per shot.
            syRight.Cooldown = 0.1f;
            syRight.AttackRange = 70f;
            syRight.StartCooldown = false;
            syRight.Damage = 70f;
            // The bullet projectile is assigned before its damage is set, so the 70 applies to it.
            syRight.Ranged.Projectile = GetProjectile("Barrett Bullet");
            syRight.Ranged.Projectile.Damage = 70f;
            syRight.Force = 20f;
            syRight.Ranged.ProjectileAmount = 3;
            syRight.Ranged.Recoil = 3f;
            syRight.Ranged.Ammo = 15;
            syRight.AttackSpeed = 4f;

            ModWeapon syLeft = CreateWeapon("燕双鹰左手近战武器", "Shogun's Katana");  // 增加近战实用性
            syLeft.Cooldown = 1f;
            syLeft.AttackRange = 2f;
            syLeft.StartCooldown = false;
            syLeft.Damage = 100f;
            syLeft.AttackSpeed = 1f;
            // Non-uniform scale: y is reduced to 0.75 while x and z are 0.9.
            syLeft.Scale = new Vector3(0.9f, 0.75f, 0.9f);


            yanshuangying.RightWeapon = syRight;
            yanshuangying.LeftWeapon = syLeft;
            yanshuangying.TwoHanded = false;

            yanshuangying.Clothes.Add("TABG sunglasses 00", "TABG coat 00", "Katana on back", "TABG boots 00", "TABG pants 07", "TABG Rockabilly Hair 01", "TABG shirt 04", "TABG fedora 01");
            // Eight items indexed in order: 0 sunglasses, 1 coat, 4 "TABG pants 07", 6 "TABG shirt
            // 04" and 7 fedora are recoloured. The katana on the back, boots and hair keep their
            // defaults.
            yanshuangying.Clothes.List[0].ColorInternal(0, Utilities.HexColor("#000000"));
            yanshuangying.Clothes.List[1].ColorInternal(0, Utilities.HexColor("#000000"));
            yanshuangying.Clothes.List[4].ColorInternal(0, Utilities.HexColor("#000000"));
            yanshuangying.Clothes.List[6].ColorInternal(2, Utilities.HexColor("#666666"));
            yanshuangying.Clothes.List[6].ColorInternal(3, Utilities.HexColor("#000000"));
            yanshuangying.Clothes.List[7].ColorInternal(0, Utilities.HexColor("#000000"));


            yanshuangying.Moves.Add("Quickdraw Dodge", "Hurricane Slash", "Shogun Dodge", "Giant Fear", "Assassin Poof", "Quickdraw Dodge");  // 多闪避，因强而gank频繁

            ModUnit shieldSoldier = Abyssal.NewUnit("鸡腿盾兵");
            shieldSoldier.Health = 200f;
            shieldSoldier.Cost = 600;
            shieldSoldier.Icon = GetIcon("Shield Wall");
            shieldSoldier.Size = 1.2f;
            shieldSoldier.Mass = 2f;
            shieldSoldier.Speed = 1f;
            shieldSoldier.TwoHanded = true;

            shieldSoldier.Voice.Alive = "Ancient Attack Vocals/Shield";
            shieldSoldier.Voice.Death = "Ancient Death Vocals/Shield";
            shieldSoldier.Voice.Pitch = 1f;
            shieldSoldier.internalObject.VocalPathData.Category = "Ancient Attack Vocals";
            shieldSoldier.internalObject.VocalPathData.Effect = "Shield";
            shieldSoldier.internalObject.VocalPathData.EffectPitch = 1f;
            shieldSoldier.internalObject.VocalPathData.EffectVolume = 1f;

            // Only a right-hand shield is created, and the unit is two-handed.
            ModWeapon shieldSoldierRight = CreateWeapon("鸡腿盾兵右手武器", "Wall Shield");
            shieldSoldier.RightWeapon = shieldSoldierRight;
            shieldSoldier.TwoHanded = true;

            shieldSoldier.Clothes.Add("TABG turkey hat 00", "Renaissance shirt 02", "Fantasy Good chest armor 00", "Fantasy Evil pants 05", "Medieval calf armor 01");
            shieldSoldier.Moves.Add("Aegis Shield", "Lightning Projectile Block", "Slow Walk");

            ModUnit iceEmperor = Abyssal.NewUnit("冰帝");
            iceEmperor.Icon = LoadEmbeddedSprite("ObraVel.Assets.Sprites.berserker.png");
            iceEmperor.Health = 1500f;
            iceEmperor.Cost = 2500;
            iceEmperor.Size = 1.4f;
            iceEmperor.Mass = 5f;
            iceEmperor.Speed = 1f;
            iceEmperor.TwoHanded = true;
            iceEmperor.Voice.Alive = "Viking Attack Vocals/Jarl";
            iceEmperor.Voice.Death = "Viking Death Vocals/Jarl";
            iceEmperor.Voice.Pitch = 1f;
            iceEmperor.internalObject.VocalPathData.Category = "Viking Attack Vocals";
            iceEmperor.internalObject.VocalPathData.Effect = "Jarl";
            iceEmperor.internalObject.VocalPathData.EffectPitch = 1f;
            iceEmperor.internalObject.VocalPathData.EffectVolume = 1f;
            ModWeapon iceEmperorRight = CreateWeapon("冰帝右手武器", "Ice King Sword");
            iceEmperorRight.Cooldown = 0.4f;
            iceEmperorRight.AttackRange = 2f;
            iceEmperorRight.StartCooldown = false;
            iceEmperorRight.Damage = 250f;
            iceEmperorRight.AttackSpeed = 1f;
            // Scale 1.5 on x and z and 1.3 on y enlarges the sword, in step with the unit's size
            // of 1.4.
            iceEmperorRight.Scale = new Vector3(1.5f, 1.3f, 1.5f);
            iceEmperor.RightWeapon = iceEmperorRight;
            iceEmperor.TwoHanded = true;
            iceEmperor.Clothes.Add("Ancient scarf 00", "Viking helmet 007", "Viking ullr helmet 00", "Beard and hair 003", "Roman chest armor 00", "Scarecrow shirt", "Vlad pants and shoes 00", "Samurai wrist guard 01", "Viking belt 001");
            iceEmperor.Moves.Add("Enrage", "Giant Foot Stomp", "Banshee Scream");
            // Added only when RegisterUnitySummons registered ID 8500003 during bundle loading;
            // otherwise the unit keeps just the three named moves.
            if (unityIceEmperorCall != null) iceEmperor.Moves.Add(new ModMove(unityIceEmperorCall));

            ModUnit electric = Abyssal.NewUnit("电光人");
            electric.Icon = LoadEmbeddedSprite("ObraVel.Assets.Sprites.dianguangren.png");
            electric.internalObject.damageMultiplier = 1f;
            electric.Health = 700f;
            electric.Cost = 2500;
            electric.Size = 1.1f;
            electric.Mass = 1.5f;
            electric.Speed = 1f;
            electric.TwoHanded = false;
            electric.Voice.Alive = "Tribal Attack Vocals/Club";
            electric.Voice.Death = "Tribal Death Vocals/Club";
            electric.Voice.Pitch = 1f;
            electric.internalObject.VocalPathData.Category = "Tribal Attack Vocals";
            electric.internalObject.VocalPathData.Effect = "Club";
            electric.internalObject.VocalPathData.EffectPitch = 1.2f;
            electric.internalObject.VocalPathData.EffectVolume = 1f;

            // Both hands start from the thunderbolt throw template and differ only in projectile:
            // tesla shot on the right, stasis shot on the left. Each fires 2 projectiles of 150
            // damage per attack with spread 15.
            ModWeapon electricRight = CreateWeapon("电光人右手武器", "Thunderbolt Throw");
            electricRight.Cooldown = 1.5f;
            electricRight.AttackRange = 22f;
            electricRight.StartCooldown = false;
            electricRight.Damage = 100f;
            electricRight.AttackSpeed = 0.5f;
            // The projectile is swapped before ProjectileAmount and damage are set, so those
            // values apply to the tesla shot.
            electricRight.Ranged.Projectile = GetProjectile("Tesla Shot");
            electricRight.Ranged.ProjectileAmount = 2;
            electricRight.Ranged.Spread = 15f;
            electricRight.Ranged.Projectile.Damage = 150f;
            electricRight.Force = 15f;
            electricRight.Ranged.Recoil = 1f;
            electricRight.Ranged.Ammo = 1;

            ModWeapon electricLeft = CreateWeapon("电光人左手武器", "Thunderbolt Throw");
            electricLeft.Cooldown = 1.5f;
            electricLeft.AttackRange = 22f;
            electricLeft.StartCooldown = false;
            electricLeft.Damage = 100f;
            electricLeft.AttackSpeed = 0.5f;
            // Same order as the right hand: the stasis shot is assigned first so the amount and
            // damage below act on it.
            electricLeft.Ranged.Projectile = GetProjectile("Stasis Shot");
            electricLeft.Ranged.ProjectileAmount = 2;
            electricLeft.Ranged.Spread = 15f;
            electricLeft.Ranged.Projectile.Damage = 150f;
            electricLeft.Force = 15f;
            electricLeft.Ranged.Recoil = 1f;
            electricLeft.Ranged.Ammo = 1;

            electric.RightWeapon = electricRight;
            electric.LeftWeapon = electricLeft;
            electric.TwoHanded = false;
            electric.Clothes.Add("TABG balaklava 00", "Wilnyls gloves 00", "TABG hoodie 02", "TABG pants 12", "Roman belt 00", "Farmer shoes 03");
            // Six items indexed in order. Index 0 balaklava and 1 gloves turn bright blue; 2
            // hoodie, 3 "TABG pants 12" (four indices) and 5 "Farmer shoes 03" go black or dark
            // grey. Index 4 belt keeps its default.
            electric.Clothes.List[0].ColorInternal(0, Utilities.HexColor("#1F51FF"));
            electric.Clothes.List[1].ColorInternal(0, Utilities.HexColor("#1F51FF"));
            electric.Clothes.List[2].ColorInternal(0, Utilities.HexColor("#000000"));
            electric.Clothes.List[3].ColorInternal(0, Utilities.HexColor("#333333"));
            electric.Clothes.List[3].ColorInternal(1, Utilities.HexColor("#000000"));
            electric.Clothes.List[3].ColorInternal(2, Utilities.HexColor("#333333"));
            electric.Clothes.List[3].ColorInternal(3, Utilities.HexColor("#000000"));
            electric.Clothes.List[5].ColorInternal(0, Utilities.HexColor("#000000"));
            electric.Moves.Add("Reaper Explosion", "Thor Lightning");

            ModUnit mop = Abyssal.NewUnit("拖把大爷");
            mop.Icon = LoadEmbeddedSprite("ObraVel.Assets.Sprites.tuobaday.png");
            mop.internalObject.damageMultiplier = 1f;
            // Health 90 and cost 50 are the lowest in the faction.
            mop.Health = 90f;
            mop.Cost = 50;
            mop.Size = 1f;
            mop.Mass = 1.3f;
            mop.Speed = 1f;
            mop.TwoHanded = false;


            //声音
            mop.Voice.Alive = "Legacy Attack Vocals/wizard";
            mop.Voice.Death = "Legacy Death Vocals/wizard";
            mop.Voice.Pitch = 1f;
            mop.internalObject.VocalPathData.Category = "Legacy Attack Vocals";
            mop.internalObject.VocalPathData.Effect = "wizard";
            mop.internalObject.VocalPathData.EffectPitch = 1f;
            mop.internalObject.VocalPathData.EffectVolume = 1f;

            ModWeapon mopRight = CreateWeapon("拖把大爷右手武器", "Mop");
            mopRight.Scale = new Vector3(1f, 1f, 1f);
            mopRight.Cooldown = 1f;
            mopRight.AttackRange = 2f;
            mopRight.StartCooldown = false;
            // The two mops differ only in damage: 50 on the right, 40 on the left.
            mopRight.Damage = 50f;

            ModWeapon mopLeft = CreateWeapon("拖把大爷左手武器", "Mop");
            mopLeft.Scale = new Vector3(1f, 1f, 1f);
            mopLeft.Cooldown = 1f;
            mopLeft.AttackRange = 2f;
            mopLeft.StartCooldown = false;
            mopLeft.Damage = 40f;

            mop.RightWeapon = mopRight;
            mop.LeftWeapon = mopLeft;

            // ==================== 服装 ====================
            mop.Clothes.Add(
                "Wild West hair 03",
                "Wild West moustache 03",
                "Wild West shirt 03",
                "Wild West pants 02",
                "TABG shoes 02",
                "TABG glasses 01"
            );

            // Index 5 is "TABG glasses 01", the sixth and last name.
            mop.Clothes.List[5].ColorInternal(1, Utilities.HexColor("#000000"));

            // 闪避动作
            mop.Moves.Add("Melee Dodge");

            // 精神念师
            ModUnit psychic = Abyssal.NewUnit("精神念师");
            psychic.Icon = LoadEmbeddedSprite("ObraVel.Assets.Sprites.jingshinianshi.png");
            psychic.internalObject.damageMultiplier = 2f;
            psychic.Health = 1000f;
            psychic.Cost = 10000;
            psychic.Size = 1f;
            psychic.Mass = 2f;
            psychic.Speed = 1f;
            psychic.TwoHanded = false;

            //声音
            psychic.Voice.Alive = "Western Attack Vocals/Pickaxe";
            psychic.Voice.Death = "Western Death Vocals/Pickaxe";
            psychic.Voice.Pitch = 1f;
            psychic.internalObject.VocalPathData.Category = "Western Attack Vocals";
            psychic.internalObject.VocalPathData.Effect = "Pickaxe";
            psychic.internalObject.VocalPathData.EffectPitch = 1f;
            psychic.internalObject.VocalPathData.EffectVolume = 1f;

            // 复制亡者的武器预制体
            // 查找亡者单位蓝图（从游戏内获取，不依赖 SetAssetPack）
            UnitBlueprint bansheeBlueprint = Utilities.GetUnit("Banshee");
            if (bansheeBlueprint != null && bansheeBlueprint.RightWeapon != null)
            {
                // The name is set on the object CloneAndPoolObject returns before it is wrapped in
                // a ModWeapon, so the weapon carries the psychic-specific name.
                GameObject rightWeaponClone = CloneAndPoolObject(bansheeBlueprint.RightWeapon);
                rightWeaponClone.name = "精神念师右手武器";
                ModWeapon psychicRight = new ModWeapon(rightWeaponClone, true);
                psychicRight.Cooldown = 0.5f;
                psychicRight.AttackRange = 30f;
                psychicRight.StartCooldown = false;
                psychicRight.Damage = 150f;
                psychicRight.AttackSpeed = 1f;
                psychicRight.Scale = new Vector3(1f, 1f, 1f);
                psychic.RightWeapon = psychicRight;
            }

            // The left hand is checked on its own, so a Banshee blueprint with only one weapon
            // gives the psychic only that one.
            if (bansheeBlueprint != null && bansheeBlueprint.LeftWeapon != null)
            {
                GameObject leftWeaponClone = CloneAndPoolObject(bansheeBlueprint.LeftWeapon);
                leftWeaponClone.name = "精神念师左手武器";
                ModWeapon psychicLeft = new ModWeapon(leftWeaponClone, true);
                psychicLeft.Cooldown = 0.5f;
                psychicLeft.AttackRange = 30f;
                psychicLeft.StartCooldown = false;
                psychicLeft.Damage = 150f;
                psychicLeft.AttackSpeed = 1f;
                psychicLeft.Scale = new Vector3(1f, 1f, 1f);
                psychic.LeftWeapon = psychicLeft;
            }

            psychic.TwoHanded = false;

            psychic.Clothes.Add(
                "Spooky hood 00",
                "TABG balaklava 00",
                "Pattern Mask 02",
                "Roman chest armor 01",
                "Mongolian armor 00",
                "Fantasy Evil arm guard 00",
                "Samurai wrist guard 01",
                "Wilnyl shirt 00",
                "TABG pants 11",
                "Wild West boots 00",
                "Wilnyls gloves 00"
            );
            // Eleven items indexed in order. Index 2 is "Pattern Mask 02" with four colour
            // indices, 3 is "Roman chest armor 01", 4 is "Mongolian armor 00" and 6 is "Samurai
            // wrist guard 01". Index 5, "Fantasy Evil arm guard 00", is the only item left at its
            // default colours.
            psychic.Clothes.List[0].ColorInternal(0, Utilities.HexColor("#000000"));
            psychic.Clothes.List[1].ColorInternal(0, Utilities.HexColor("#000000"));
            psychic.Clothes.List[2].ColorInternal(0, Utilities.HexColor("#000000"));
            psychic.Clothes.List[2].ColorInternal(1, Utilities.HexColor("#000000"));
            psychic.Clothes.List[2].ColorInternal(2, Utilities.HexColor("#000000"));
            psychic.Clothes.List[2].ColorInternal(3, Utilities.HexColor("#DFFF00"));
            psychic.Clothes.List[3].ColorInternal(0, Utilities.HexColor("#000000"));
            psychic.Clothes.List[3].ColorInternal(1, Utilities.HexColor("#000000"));
            psychic.Clothes.List[3].ColorInternal(2, Utilities.HexColor("#333333"));
            psychic.Clothes.List[3].ColorInternal(3, Utilities.HexColor("#000000"));
            psychic.Clothes.List[4].ColorInternal(0, Utilities.HexColor("#333333"));
            psychic.Clothes.List[4].ColorInternal(1, Utilities.HexColor("#1A1A1A"));
            psychic.Clothes.List[4].ColorInternal(2, Utilities.HexColor("#000000"));
            psychic.Clothes.List[6].ColorInternal(0, Utilities.HexColor("#333333"));
            psychic.Clothes.List[6].ColorInternal(2, Utilities.HexColor("#FF0000"));
            psychic.Clothes.List[6].ColorInternal(1, Utilities.HexColor("#DFFF00"));
            psychic.Clothes.List[7].ColorInternal(1, Utilities.HexColor("#000000"));
            psychic.Clothes.List[7].ColorInternal(0, Utilities.HexColor("#000000"));
            psychic.Clothes.List[8].ColorInternal(1, Utilities.HexColor("#1A1A1A"));
            psychic.Clothes.List[8].ColorInternal(0, Utilities.HexColor("#333333"));
            psychic.Clothes.List[9].ColorInternal(0, Utilities.HexColor("#1A1A1A"));
            psychic.Clothes.List[10].ColorInternal(0, Utilities.HexColor("#333333"));

            psychic.Moves.Add("Hover", "Reaper Explosion", "Enrage", "Taekwondo Kick", "Shogun Dodge");
            // Looks up ID 8500002 through the public content database getter. This file registers
            // 8500001, 8500003 and 8500004 itself, so this move is added only if the lookup finds
            // it; otherwise an error is logged and the psychic keeps its five named moves.
            GameObject deathAuraMove = ContentDatabase.Instance().LandfallContentDatabase.GetCombatMove(new DatabaseID(DatabaseID._LOCAL_CONTENT, 8500002));
            if (deathAuraMove != null) psychic.Moves.Add(new ModMove(deathAuraMove)); else Debug.LogError("[ObraVel] Death Aura 8500002 missing; check embedded deathaura bundle.");

            //玉面手雷王
            ModUnit grenadeKing = Abyssal.NewUnit("玉面手雷王");
            grenadeKing.Icon = LoadEmbeddedSprite("ObraVel.Assets.Sprites.grenadeKing.png");
            grenadeKing.internalObject.damageMultiplier = 1f;
            grenadeKing.Health = 150f;
            grenadeKing.Cost = 800;
            grenadeKing.Size = 1.2f;
            grenadeKing.Mass = 1f;
            grenadeKing.Speed = 2f;

            // 声音
            grenadeKing.Voice.Alive = "Secret Attack Vocals/Jester";
            grenadeKing.Voice.Death = "Secret Death Vocals/Jester";
            grenadeKing.Voice.Pitch = 1f;
            grenadeKing.internalObject.VocalPathData.Category = "Secret Attack Vocals";
            grenadeKing.internalObject.VocalPathData.Effect = "Jester";
            grenadeKing.internalObject.VocalPathData.EffectPitch = 1f;
            grenadeKing.internalObject.VocalPathData.EffectVolume = 1f;

            // 武器
            ModWeapon grenadeKingRight = CreateWeapon("玉面手雷王右手武器", "Bomb On A Stick 2");
            grenadeKingRight.Scale = new Vector3(1f, 1f, 1f);
            grenadeKingRight.Cooldown = 1f;
            grenadeKingRight.AttackRange = 3f;
            grenadeKingRight.StartCooldown = false;
            // Range 3 and 700 damage give this the highest Damage value of any weapon set in the
            // file.
            grenadeKingRight.Damage = 700f;
            grenadeKingRight.AttackSpeed = 2f;

            ModWeapon grenadeKingLeft = CreateWeapon("玉面手雷王左手武器", "Throw Dark Peasant");
            // Cooldown 20 makes this an occasional volley: six bombs of 120 damage each, spread
            // 10, with recoil 1 and ammo 1.
            grenadeKingLeft.Cooldown = 20f;
            grenadeKingLeft.AttackRange = 10f;
            grenadeKingLeft.StartCooldown = false;
            grenadeKingLeft.Ranged.Projectile = GetProjectile("Bomb");
            grenadeKingLeft.Damage = 75f;
            grenadeKingLeft.Ranged.Projectile.Damage = 120f;
            grenadeKingLeft.Force = 55f;
            grenadeKingLeft.Ranged.ProjectileAmount = 6;
            grenadeKingLeft.Ranged.Spread = 10f;
            grenadeKingLeft.Ranged.Recoil = 1f;
            grenadeKingLeft.Ranged.Ammo = 1;
            // The size doubling is applied to the bomb projectile assigned above, after its damage
            // was set.
            grenadeKingLeft.Ranged.Projectile.Scale = new Vector3(2f, 2f, 2f);


            grenadeKing.RightWeapon = grenadeKingRight;
            grenadeKing.LeftWeapon = grenadeKingLeft;
            grenadeKing.TwoHanded = false;
            grenadeKing.Clothes.Add(
                "TABG dad hair 00",
                "TABG pants 04",
                "TABG shoes 02",
                "Pirate coat 01",
                "Legacy shirt 00",
                "World War belt 00",
                "Wild West belt 01",
                "Pirate belt 04"
            );
            // Eight items indexed in order: 0 "TABG dad hair 00", 1 "TABG pants 04" (three
            // indices), 3 "Pirate coat 01" and 4 "Legacy shirt 00" are recoloured. The shoes and
            // the three belts keep their defaults.
            grenadeKing.Clothes.List[0].ColorInternal(0, Utilities.HexColor("#1A1A1A"));
            grenadeKing.Clothes.List[1].ColorInternal(0, Utilities.HexColor("#1A1A1A"));
            grenadeKing.Clothes.List[1].ColorInternal(1, Utilities.HexColor("#333333"));
            grenadeKing.Clothes.List[1].ColorInternal(2, Utilities.HexColor("#1A1A1A"));
            grenadeKing.Clothes.List[3].ColorInternal(0, Utilities.HexColor("#333333"));
            grenadeKing.Clothes.List[3].ColorInternal(1, Utilities.HexColor("#000000"));
            grenadeKing.Clothes.List[4].ColorInternal(0, Utilities.HexColor("#FFFFFF"));
            grenadeKing.Clothes.List[4].ColorInternal(1, Utilities.HexColor("#1A1A1A"));

            grenadeKing.Moves.Add("Explosive Death", "Bomb Spin", "Super Jump");

            ModUnit footballPlayer = Abyssal.NewUnit("橄榄球手");
            footballPlayer.Icon = LoadEmbeddedSprite("ObraVel.Assets.Sprites.footballPlayer.png");
            footballPlayer.internalObject.damageMultiplier = 1.3f;
            footballPlayer.Health = 700f;
            footballPlayer.Cost = 1500;
            footballPlayer.Size = 1.1f;
            footballPlayer.Mass = 1f;
            // Speed 5 is the highest in the faction; the unit also gets the charge move at the end
            // when it is available.
            footballPlayer.Speed = 5f;
            footballPlayer.TwoHanded = false;

            footballPlayer.Voice.Alive = "Pirate Attack Vocals/Blunderbus";
            footballPlayer.Voice.Death = "Pirate Death Vocals/Blunderbus";
            footballPlayer.Voice.Pitch = 1f;
            footballPlayer.internalObject.VocalPathData.Category = "Pirate Attack Vocals";
            footballPlayer.internalObject.VocalPathData.Effect = "Blunderbus";
            footballPlayer.internalObject.VocalPathData.EffectPitch = 1f;
            footballPlayer.internalObject.VocalPathData.EffectVolume = 1f;

            ModWeapon footballPlayerRight = CreateWeapon("橄榄球手右手武器", "Minotaur Grab");//近战武器

            footballPlayerRight.Cooldown = 1f;
            footballPlayerRight.AttackRange = 2f;
            footballPlayerRight.StartCooldown = false;
            footballPlayerRight.Damage = 100f;

            ModWeapon footballPlayerLeft = CreateWeapon("橄榄球手左手武器", "Minotaur Grab"); //近战武器

            footballPlayerLeft.Cooldown = 1f;
            footballPlayerLeft.AttackRange = 2f;
            footballPlayerLeft.StartCooldown = false;
            footballPlayerLeft.Damage = 100f;

            footballPlayer.RightWeapon = footballPlayerRight;
            footballPlayer.LeftWeapon = footballPlayerLeft;
            footballPlayer.TwoHanded = false;
            footballPlayerRight.AttackSpeed = 1f;
            footballPlayerLeft.AttackSpeed = 1f;

            footballPlayer.Clothes.Add(
                "TABG pants 10",
                "TABG tracksuit jacket 00",
                "Roman wristguard 00",
                "Fantasy Good glove 00",
                "TABG skiimask half 00",
                "TABG vest 04",
                "TABG Football Helmet 00",
                "TABG pants 03",
                "TABG Wrestling boots 00",
                "Medieval wrist guard 00"
            );
            // Ten items indexed in order, recoloured in dark red and yellow. Index 4, "TABG
            // skiimask half 00", is the only item left at its default colours.
            footballPlayer.Clothes.List[0].ColorInternal(0, Utilities.HexColor("#800020"));
            footballPlayer.Clothes.List[1].ColorInternal(0, Utilities.HexColor("#800020"));
            footballPlayer.Clothes.List[1].ColorInternal(1, Utilities.HexColor("#FFFF00"));
            footballPlayer.Clothes.List[1].ColorInternal(2, Utilities.HexColor("#FFFF00"));
            footballPlayer.Clothes.List[2].ColorInternal(0, Utilities.HexColor("#FFFF00"));
            footballPlayer.Clothes.List[2].ColorInternal(1, Utilities.HexColor("#800020"));
            footballPlayer.Clothes.List[3].ColorInternal(0, Utilities.HexColor("#800020"));
            footballPlayer.Clothes.List[5].ColorInternal(0, Utilities.HexColor("#800020"));
            footballPlayer.Clothes.List[5].ColorInternal(0, Utilities.HexColor("#800020"));
            footballPlayer.Clothes.List[6].ColorInternal(2, Utilities.HexColor("#800020"));
            footballPlayer.Clothes.List[7].ColorInternal(0, Utilities.HexColor("#800020"));
            footballPlayer.Clothes.List[8].ColorInternal(1, Utilities.HexColor("#800020"));
            footballPlayer.Clothes.List[8].ColorInternal(2, Utilities.HexColor("#800020"));
            footballPlayer.Clothes.List[9].ColorInternal(0, Utilities.HexColor("#800020"));
            footballPlayer.Clothes.List[9].ColorInternal(1, Utilities.HexColor("#800020"));
            footballPlayer.Moves.Add("Melee Dodge");
            // unityFootballCharge may come from a bundle or from blueprint 8300001's children.
            // Either way it is added as an extra move after the dodge, and without it only an
            // error is logged.
            if (unityFootballCharge != null)
            {
                footballPlayer.Moves.Add(new ModMove(unityFootballCharge));
                Debug.Log("[ObraVel] 橄榄球手已装备 Unity FootballCharge (8500001)");
            }
            else
            {
                Debug.LogError("[ObraVel] 找不到 Unity FootballCharge (-2, 8500001)，请检查 DLL 内嵌技能资源包。");
            }

        }


        public object forwardCompensation { get; private set; }
        private string comment;

        /// <summary>
        /// Loads TMEWeaponTool bundles from embedded resources so the mod does not depend on a local file path.
        /// </summary>
        private void LoadTMEWeaponBundles()
        {
            // ==================== 加载 TME 工具生成的武器 Bundle ====================
            Assembly asm = Assembly.GetExecutingAssembly();
            // Bundles are collected first and processed in a second loop, so every embedded bundle
            // is loaded into memory before any registration starts.
            List<AssetBundle> loadedBundles = new List<AssetBundle>();
            foreach (string resource in asm.GetManifestResourceNames())
            {
                // Only resources under this prefix are treated as bundles. Sprites under
                // ObraVel.Assets.Sprites. are left for LoadEmbeddedSprite.
                if (!resource.StartsWith("ObraVel.Assets.TMEBundles.", StringComparison.Ordinal)) continue;
                // Each resource is handled on its own. A missing stream or a failed load throws
                // inside this try, the catch below logs it, and the loop moves on to the next
                // resource.
                try
                {
                    using (Stream stream = asm.GetManifestResourceStream(resource))
                    {
                        if (stream == null) throw new InvalidOperationException("Embedded resource stream not found: " + resource);
                        // The stream is copied into a MemoryStream because LoadFromMemory takes a
                        // byte array. A null bundle, for example from data that is not a bundle,
                        // is turned into an exception so it reaches the same error log.
                        using (MemoryStream ms = new MemoryStream()) { stream.CopyTo(ms); AssetBundle bundle = AssetBundle.LoadFromMemory(ms.ToArray()); if (bundle == null) throw new InvalidOperationException("Embedded AssetBundle load failed: " + resource); loadedBundles.Add(bundle); Debug.Log("[ObraVel] Embedded AssetBundle loaded: " + resource + " | Bundle=" + bundle.name); }
                    }
                }
                catch (Exception ex) { Debug.LogError("[ObraVel] Embedded AssetBundle load failed: " + resource + "\n" + ex); }
            }

            // 加载武器
            if (loadedBundles.Count == 0)
            {
                // With nothing loaded, none of the register steps and none of the 8300001 lookup
                // run. All three ability fields stay null, and the constructor logs its errors for
                // them.
                Debug.LogError("[ObraVel] No embedded AssetBundles loaded; check Assets/TMEBundles embedded resources.");
            }
            else
            {
                foreach (AssetBundle weaponBundle in loadedBundles)
                {
                    try
                    {
                        // Steps per bundle run in this order: weapons, football charge, summons,
                        // then unit blueprints and factions. An exception in any step skips the
                        // rest of that bundle only; later bundles are still processed.
                        GameObject[] weaponPrefabs = weaponBundle.LoadAllAssets<GameObject>();
                        // RegisterTMEWeapons is skipped for a bundle without GameObjects; the two
                        // ability registrations still run and find nothing in the empty array.
                        if (weaponPrefabs.Length > 0) RegisterTMEWeapons(weaponPrefabs);
                        RegisterUnityFootballCharge(weaponPrefabs);
                        RegisterUnitySummons(weaponPrefabs);
                        RegisterTMEContent(weaponBundle);
                    }
                    catch (Exception ex) { Debug.LogError($"[ObraVel] 注册包内容失败: {weaponBundle.name}\n{ex}"); }
                }
                // After all bundles are processed, the unit blueprint with local ID 8300001 is
                // read back from the content database so its child objects can be searched for the
                // football charge ability.
                DatabaseID deadpoolId = new DatabaseID(
                    DatabaseID._LOCAL_CONTENT, 8300001);

                UnitBlueprint deadpool =
                    ContentDatabase.Instance()
                    .LandfallContentDatabase
                    .GetUnitBlueprint(deadpoolId);

                if (deadpool != null && deadpool.objectsToSpawnAsChildren != null)
                {
                    // Null children and children without a SpecialAbility are skipped. Every other
                    // child's ability name and ID are logged, whether or not it matches.
                    foreach (GameObject child in deadpool.objectsToSpawnAsChildren)
                    {
                        if (child == null)
                        {
                            continue;
                        }

                        SpecialAbility ability =
                            child.GetComponent<SpecialAbility>();

                        if (ability == null)
                        {
                            continue;
                        }

                        Debug.Log("[ObraVel] Deadpool 技能引用: " + ability.Entity.Name + " / " + ability.Entity.GUID);

                        if (ability.Entity.GUID.Equals(
                            new DatabaseID(
                                DatabaseID._LOCAL_CONTENT,
                                8500001
                            )))
                        {
                            // The field is set before the register call, replacing any prefab set
                            // from a bundle. The duplicate check inside
                            // RegisterUnityFootballCharge then accepts this child. The field keeps
                            // the child even when the move table already held a different prefab
                            // under 8500001 and the registration added nothing.
                            unityFootballCharge = child;
                            RegisterUnityFootballCharge(new GameObject[] { child });
                            Debug.Log("[ObraVel] 使用 Deadpool 引用的 FootballCharge 预制体");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers the summon abilities with IDs 8500003 and 8500004 found among a bundle's
        /// GameObjects. Before registering, it points each of their unit spawners at a blueprint
        /// that exists in the running game. An ID conflict, an unresolved unit or a failed
        /// read-back throws. The caller's catch logs it, and the rest of that bundle's steps are
        /// skipped.
        /// </summary>
        private void RegisterUnitySummons(GameObject[] prefabs)
        {
            DatabaseID iceCallId = new DatabaseID(DatabaseID._LOCAL_CONTENT, 8500003);
            DatabaseID abyssalCallId = new DatabaseID(DatabaseID._LOCAL_CONTENT, 8500004);
            ContentDatabase content = ContentDatabase.Instance();
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            // Both tables are private fields read by reflection. If either field cannot be found,
            // GetField returns null and the GetValue call throws, which also ends in the caller's
            // catch.
            Dictionary<DatabaseID, GameObject> combatMoves = (Dictionary<DatabaseID, GameObject>)typeof(LandfallContentDatabase).GetField("m_combatMoves", flags).GetValue(content.LandfallContentDatabase);
            Dictionary<DatabaseID, UnityEngine.Object> nonStreamableAssets = (Dictionary<DatabaseID, UnityEngine.Object>)typeof(AssetLoader).GetField("m_nonStreamableAssets", flags).GetValue(content.AssetLoader);
            foreach (GameObject prefab in prefabs)
            {
                SpecialAbility call = prefab.GetComponent<SpecialAbility>();
                if (call == null)
                {
                    continue;
                }

                DatabaseID callId = call.Entity.GUID;
                if (!callId.Equals(iceCallId) && !callId.Equals(abyssalCallId))
                {
                    continue;
                }

                // An ID already mapped to a different object in either table fails hard here,
                // while RegisterTMEAsset would only log. The same prefab already being present is
                // allowed, so seeing this prefab a second time does not throw.
                if ((combatMoves.ContainsKey(callId) && combatMoves[callId] != prefab) ||
                    (nonStreamableAssets.ContainsKey(callId) && nonStreamableAssets[callId] != prefab))
                {
                    throw new InvalidOperationException(
                        call.Entity.Name + " summon ID conflict: " + callId);
                }

                // Passing true includes spawners on inactive children.
                UnitSpawner[] spawners = prefab.GetComponentsInChildren<UnitSpawner>(true);
                // Blueprints are resolved into a separate array first and written back only after
                // every spawner has resolved. A throw part way through therefore leaves all
                // spawners of this prefab unchanged.
                UnitBlueprint[] resolved = new UnitBlueprint[spawners.Length];
                for (int i = 0; i < spawners.Length; i++)
                {
                    UnitBlueprint exported = spawners[i].unitBlueprint;
                    // Spawners with no blueprint, with random units, or set to use the spawner's
                    // own blueprint are left as exported. Their slot in the array stays null, and
                    // the write-back loop skips them.
                    if (exported == null || spawners[i].spawnRandomUnits || spawners[i].useSpawnerBlueprint)
                    {
                        continue;
                    }
                    // Three lookups are tried in turn: the exported ID in the content database,
                    // then any loaded blueprint with exactly the same entity name, then
                    // Utilities.GetUnit on the name after GetProperName. The first non-null result
                    // is used.
                    resolved[i] = content.LandfallContentDatabase.GetUnitBlueprint(exported.Entity.GUID);
                    if (resolved[i] == null)
                    {
                        resolved[i] = content.LandfallContentDatabase.GetUnitBlueprints()
                            .FirstOrDefault(candidate => candidate != null && candidate.Entity.Name == exported.Entity.Name);
                    }
                    if (resolved[i] == null) resolved[i] = Utilities.GetUnit(Utilities.GetProperName(exported.Entity.Name));
                    if (resolved[i] == null)
                    {
                        throw new InvalidOperationException(
                            call.Entity.Name + " summon unit not found: " + exported.Entity.Name);
                    }
                }
                for (int i = 0; i < spawners.Length; i++) if (resolved[i] != null) spawners[i].unitBlueprint = resolved[i];

                // RegisterTMEAsset adds nothing when the ID is already present. That only happens
                // here with this same prefab, because the conflict check above has already
                // rejected a different one.
                RegisterTMEAsset(prefab, callId, combatMoves, nonStreamableAssets);
                // The read-back uses the public getters rather than the dictionaries, so it
                // confirms the game's own lookups return this exact prefab before the field is
                // set.
                if (content.LandfallContentDatabase.GetCombatMove(callId) != prefab ||
                    content.AssetLoader.GetNonStreamableAsset<GameObject>(callId) != prefab)
                    throw new InvalidOperationException(call.Entity.Name + " registration read-back failed.");
                // Only the two IDs pass the filter above, so any prefab that is not the 8500003
                // call is the 8500004 summon.
                if (callId.Equals(iceCallId)) unityIceEmperorCall = prefab;
                else unityAbyssalSummon = prefab;
                Debug.Log(
                    "[ObraVel] Unity summon registered | Name=" +
                    call.Entity.Name +
                    " | ID=" +
                    callId.m_ID);
            }
        }

        /// <summary>
        /// Finds the prefab whose SpecialAbility carries ID 8500001 and registers it as a combat
        /// move and shared asset. It never throws on a conflict; duplicates are logged or skipped.
        /// </summary>
        private void RegisterUnityFootballCharge(GameObject[] prefabs)
        {
            DatabaseID footballChargeId = new DatabaseID(
                DatabaseID._LOCAL_CONTENT,
                8500001
            );

            ContentDatabase content = ContentDatabase.Instance();

            BindingFlags flags =
                BindingFlags.Instance | BindingFlags.NonPublic;

            Dictionary<DatabaseID, GameObject> combatMoves =
                (Dictionary<DatabaseID, GameObject>)
                typeof(LandfallContentDatabase)
                .GetField(
                    "m_combatMoves",
                    flags
                )
                .GetValue(
                    content.LandfallContentDatabase
                );

            Dictionary<DatabaseID, UnityEngine.Object> nonStreamableAssets =
                (Dictionary<DatabaseID, UnityEngine.Object>)
                typeof(AssetLoader)
                .GetField(
                    "m_nonStreamableAssets",
                    flags
                )
                .GetValue(
                    content.AssetLoader
                );

            foreach (GameObject prefab in prefabs)
            {
                SpecialAbility ability =
                    prefab.GetComponent<SpecialAbility>();

                if (ability == null)
                {
                    continue;
                }

                if (!ability.Entity.GUID.Equals(footballChargeId))
                {
                    continue;
                }

                // First prefab wins. Once the field holds a prefab, a different one with the same
                // ID is logged and skipped, while the same prefab passed again falls through and
                // is checked again.
                if (unityFootballCharge != null &&
                    unityFootballCharge != prefab)
                {
                    Debug.LogError(
                        "[ObraVel] FootballCharge ID 重复，跳过: " +
                        prefab.name
                    );

                    continue;
                }

                // The field is set when the prefab was newly added, or when both tables already
                // map the ID to this very prefab, so a repeat call with the same prefab still sets
                // it. If the tables hold another object under the ID, the field is left as it was.
                if (RegisterTMEAsset(prefab,footballChargeId,combatMoves,nonStreamableAssets) || (combatMoves.ContainsKey(footballChargeId) && combatMoves[footballChargeId] == prefab && nonStreamableAssets.ContainsKey(footballChargeId) && nonStreamableAssets[footballChargeId] == prefab)) unityFootballCharge = prefab;
            }
        }

        /// <summary>
        /// Adds asset under id to a type-specific table and to the shared asset table, and returns
        /// true only when the type table gained the entry. An ID already in table with the same
        /// asset returns false silently; with a different asset, it warns and returns false. An ID
        /// free in table but held by a different object in assets logs an error and returns false
        /// with neither table touched.
        /// </summary>
        private bool RegisterTMEAsset<T>(T asset,DatabaseID id,Dictionary<DatabaseID, T> table,Dictionary<DatabaseID, UnityEngine.Object> assets)where T : UnityEngine.Object
        {
            if (table.ContainsKey(id))
            {
                if (table[id] != asset) Debug.LogWarning("[ObraVel] ID 已存在，跳过: " + asset.name + " / " + id.ToString());
                return false;
            }

            if (assets.ContainsKey(id) && assets[id] != asset)
            {
                Debug.LogError("[ObraVel] 资源 ID 冲突: " + asset.name + " / " + id.ToString());
                return false;
            }
            table.Add(id, asset);
            // The shared table is added to only when it lacks the ID; if it already holds this
            // same asset, only the type table gains an entry. Every Add is guarded by ContainsKey
            // because Dictionary.Add throws on a duplicate key.
            if (!assets.ContainsKey(id)) assets.Add(id, asset);
            Debug.Log("[ObraVel] 注册成功: " + typeof(T).Name + " / " + asset.name + " / " + id.ToString());
            return true;
        }

        /// <summary>
        /// Registers unit blueprints and factions from one bundle, but only those whose IDs carry
        /// the local content mod ID; others are ignored. Each one goes into its type table and the
        /// shared asset table through RegisterTMEAsset.
        /// </summary>
        private void RegisterTMEContent(AssetBundle bundle)
        {
            ContentDatabase content = ContentDatabase.Instance();
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            // Three private tables are fetched by reflection on every call; a missing field
            // throws, and the caller logs it for this bundle.
            Dictionary<DatabaseID, UnitBlueprint> units = (Dictionary<DatabaseID, UnitBlueprint>)typeof(LandfallContentDatabase).GetField("m_unitBlueprints", flags).GetValue(content.LandfallContentDatabase);
            Dictionary<DatabaseID, Faction> factions = (Dictionary<DatabaseID, Faction>)typeof(LandfallContentDatabase).GetField("m_factions", flags).GetValue(content.LandfallContentDatabase);
            Dictionary<DatabaseID, UnityEngine.Object> assets = (Dictionary<DatabaseID, UnityEngine.Object>)typeof(AssetLoader).GetField("m_nonStreamableAssets", flags).GetValue(content.AssetLoader);
            // Standalone blueprints in the bundle are registered first. A blueprint that also
            // appears in a faction roster later just gets a quiet false from RegisterTMEAsset the
            // second time.
            foreach (UnitBlueprint unit in bundle.LoadAllAssets<UnitBlueprint>()) if (unit.Entity.GUID.m_modID == DatabaseID._LOCAL_CONTENT) RegisterTMEAsset(unit, unit.Entity.GUID, units, assets);
            foreach (Faction faction in bundle.LoadAllAssets<Faction>())
            {
                if (faction.Entity.GUID.m_modID != DatabaseID._LOCAL_CONTENT) continue;
                // A faction's roster units are registered before the faction itself. A missing
                // roster entry is logged and skipped; Unity's bool test also treats destroyed
                // objects as missing. The faction is still registered with whatever units remain.
                if (faction.Units != null) foreach (UnitBlueprint roster in faction.Units) { if (!roster) { Debug.LogError("[ObraVel] 派系单位引用缺失: " + faction.name); continue; } if (roster.Entity.GUID.m_modID == DatabaseID._LOCAL_CONTENT) RegisterTMEAsset(roster, roster.Entity.GUID, units, assets); }
                RegisterTMEAsset(faction, faction.Entity.GUID, factions, assets);
                Debug.Log("[ObraVel] 派系状态: " + faction.Entity.Name + ", Display=" + faction.m_displayFaction);
            }
        }

        /// <summary>
        /// 将 TMEWeaponTool 生成的武器 Prefab 注册到 TABS 游戏数据库中
        /// </summary>
        /// <param name="prefabs">从 AssetBundle 加载的 GameObject 数组</param>
        private void RegisterTMEWeapons(GameObject[] prefabs)
        {
            // The constructor's loader calls this only with a non-empty array; this guard handles
            // any other call with null or nothing to register.
            if (prefabs == null || prefabs.Length == 0)
            {
                Debug.LogWarning($"[ObraVel] AssetBundle 中没有 GameObject");
                return;
            }

            ContentDatabase contentDatabase = ContentDatabase.Instance();

            LandfallContentDatabase landfallDb = contentDatabase.LandfallContentDatabase;

            // ==================== 游戏武器表 ====================
            FieldInfo weaponsField = typeof(LandfallContentDatabase)
                .GetField(
                    "m_weapons",
                    BindingFlags.Instance | BindingFlags.NonPublic
                );

            // The reflection fields are checked here; if either is missing, an error is logged and
            // the method returns without registering any weapon.
            if (weaponsField == null)
            {
                Debug.LogError("[ObraVel] 找不到 LandfallContentDatabase.m_weapons");
                return;
            }

            Dictionary<DatabaseID, GameObject> weaponDictionary =
                (Dictionary<DatabaseID, GameObject>)
                weaponsField.GetValue(landfallDb);

            // ==================== AssetLoader 通用资源表 ====================
            AssetLoader loader =
                contentDatabase.AssetLoader;

            FieldInfo nonStreamField =
                typeof(AssetLoader)
                .GetField(
                    "m_nonStreamableAssets",
                    BindingFlags.Instance | BindingFlags.NonPublic
                );

            if (nonStreamField == null)
            {
                Debug.LogError(
                    "[ObraVel] 找不到 AssetLoader.m_nonStreamableAssets"
                );

                return;
            }

            Dictionary<DatabaseID, UnityEngine.Object> nonStreamTable =
                (Dictionary<DatabaseID, UnityEngine.Object>)
                nonStreamField.GetValue(loader);

            foreach (GameObject prefab in prefabs)
            {
                if (prefab == null)
                {
                    continue;
                }

                // Only prefabs with a WeaponItem component are treated as weapons; other
                // GameObjects in the bundle are skipped here and left to the other register steps.
                WeaponItem weaponItem =
                    prefab.GetComponent<WeaponItem>();

                if (weaponItem == null)
                {
                    continue;
                }

                // The Crusader Sword reference is stored before the duplicate check, so it is kept
                // even when its ID is already taken and the weapon itself is not registered.
                if (weaponItem.Entity.Name == "Crusader Sword")
                {
                    crusaderSword = prefab;

                    Debug.Log(
                        "[ObraVel] 已保存 Crusader Sword 引用: " +
                        weaponItem.Entity.GUID
                    );
                }

                DatabaseID id =
                    weaponItem.Entity.GUID;

                // An ID already in the weapon table keeps its existing prefab. The new one is
                // skipped with a warning, and nothing is written to the shared asset table for it
                // either.
                if (weaponDictionary.ContainsKey(id))
                {
                    Debug.LogWarning(
                        "[ObraVel] 武器 GUID 已存在，跳过: " +
                        weaponItem.Entity.Name +
                        " / " +
                        id
                    );

                    continue;
                }

                weaponDictionary.Add(id, prefab);

                // ==================== 注册到 AssetLoader ====================
                if (!nonStreamTable.ContainsKey(id))
                {
                    nonStreamTable.Add(id, prefab);
                }

                Debug.Log(
                    "[ObraVel] TME 武器注册成功: " +
                    "Name=" + weaponItem.Entity.Name +
                    ", GUID=" + weaponItem.Entity.GUID +
                    ", ShowInEditor=" +
                    weaponItem.ShowInEditor
                );
            }
        }

        /// <summary>
        /// Builds a centre-pivoted sprite from a PNG embedded in this assembly. The argument is the
        /// full manifest name, e.g. "ObraVel.Assets.Sprites.ark.png". A missing resource logs an
        /// error and returns null, which the caller then uses as the icon.
        /// </summary>
        private Sprite LoadEmbeddedSprite(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();

            using (Stream stream = asm.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    Debug.LogError($"[ObraVel] 找不到资源: {resourceName}");
                    return null;
                }

                // The whole resource is read into one buffer sized from the stream length.
                byte[] data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);

                // The 1×1 size is only a starting point: LoadImage replaces the texture's size and
                // pixels with the decoded PNG, so the width and height read below are the image's
                // own.
                Texture2D tex = new Texture2D(1, 1);

                // 兼容旧 Unity（不要用 ref）
                ImageConversion.LoadImage(tex, data);

                // The rectangle spans the full decoded texture, so the sprite shows the whole
                // image.
                return Sprite.Create(
                    tex,
                    new Rect(0, 0, tex.width, tex.height),
                    new Vector2(0.5f, 0.5f)
                );
            }
        }

        /// <summary>
        /// Component on the persistent host object the constructor creates. Start waits for the
        /// Localizer, writes the mod's translations once, then leaves two coroutines running for
        /// the object's lifetime. These switch newly found unit and faction buttons to localized
        /// text.
        /// </summary>
        private class LocalizationHost : MonoBehaviour
        {
            private void Start()
            {
                StartCoroutine(WaitForLocalization());
            }

            /// <summary>
            /// Polls once per frame. The table counts as ready when it exists and has a non-null
            /// dictionary for each of the nine languages that RegisterMoveLocalization writes to;
            /// writing earlier would hit missing languages.
            /// </summary>
            private IEnumerator WaitForLocalization()
            {
                while (true)
                {
                    // The field is looked up again on every frame, so a null FieldInfo or an empty
                    // table only means another frame of waiting; the loop has no time limit.
                    FieldInfo field = typeof(Localizer).GetField("m_localization", BindingFlags.Static | BindingFlags.NonPublic);

                    if (field != null)
                    {
                        Dictionary<Localizer.Language, Dictionary<string, string>> localization = field.GetValue(null) as Dictionary<Localizer.Language, Dictionary<string, string>>;

                        if (localization != null)
                        {
                            Localizer.Language[] languages = new Localizer.Language[]
                            {
                                Localizer.Language.English,
                                Localizer.Language.French,
                                Localizer.Language.Italian,
                                Localizer.Language.German,
                                Localizer.Language.Spanish,
                                Localizer.Language.Portuguese,
                                Localizer.Language.Russian,
                                Localizer.Language.Chinese,
                                Localizer.Language.Japanese
                            };

                            bool ready = true;

                            foreach (Localizer.Language language in languages)
                            {
                                if (!localization.ContainsKey(language) || localization[language] == null)
                                {
                                    ready = false;
                                    break;
                                }
                            }

                            if (ready)
                            {
                                Debug.Log("[ObraVel] Localizer 已完成初始化，开始注册技能本地化");

                                // Translations are written before the button coroutines start, so
                                // the first buttons switched to localized text already have keys
                                // to look up.
                                RegisterMoveLocalization();

                                StartCoroutine(RegisterUnitButtonLayouts());

                                StartCoroutine(RegisterFactionButtons());

                                // yield break ends only this waiting coroutine; the two coroutines
                                // started just above keep running.
                                yield break;
                            }
                        }
                    }

                    yield return null;
                }
            }

            /// <summary>
            /// Record which layouts and faction buttons were already handled. The scans below find
            /// the same instances every frame, so these sets keep each one from being subscribed or
            /// switched more than once.
            /// </summary>
            private readonly HashSet<UILayoutGroup> registeredLayouts = new HashSet<UILayoutGroup>();
            private readonly HashSet<ExpandedFactionButton> registeredFactionButtons = new HashSet<ExpandedFactionButton>();

            /// <summary>
            /// Runs forever. Each frame it scans every UILayoutGroup in the scene and subscribes
            /// OnUnitButtonSpawned to each unit layout not seen before, so layouts created later,
            /// such as after a scene load, are caught as well.
            /// </summary>
            private IEnumerator RegisterUnitButtonLayouts()
            {
                while (true)
                {
                    UILayoutGroup[] layouts = UnityEngine.Object.FindObjectsOfType<UILayoutGroup>();

                    foreach (UILayoutGroup layout in layouts)
                    {
                        if (layout == null)
                        {
                            continue;
                        }

                        // 只监听单位层级栏
                        if (!layout.m_isUnits)
                        {
                            continue;
                        }

                        if (registeredLayouts.Contains(layout))
                        {
                            continue;
                        }

                        // The handler only fires for buttons spawned after this subscription;
                        // buttons the layout created before this frame are not handled.
                        layout.OnButtonSpawned += OnUnitButtonSpawned;

                        registeredLayouts.Add(layout);

                        Debug.Log(
                            "[ObraVel] 已注册单位 UILayoutGroup: " +
                            layout.gameObject.name
                        );
                    }

                    yield return null;
                }
            }

            /// <summary>
            /// Each frame, finds faction buttons whose name text uses the locale ID "Abyssal" and
            /// marks that text as localized. The faction name then shows the translation written by
            /// RegisterMoveLocalization, for example 深渊 in Chinese.
            /// </summary>
            private IEnumerator RegisterFactionButtons()
            {
                while (true)
                {
                    ExpandedFactionButton[] buttons = UnityEngine.Object.FindObjectsOfType<ExpandedFactionButton>();

                    foreach (ExpandedFactionButton button in buttons)
                    {
                        if (button == null)
                        {
                            continue;
                        }

                        if (registeredFactionButtons.Contains(button))
                        {
                            continue;
                        }

                        // Buttons with no name text, or with another faction's ID, are not
                        // recorded, so they are checked again on every later frame.
                        if (button.factionName == null)
                        {
                            continue;
                        }

                        if (button.factionName.LocaleID != "Abyssal")
                        {
                            continue;
                        }

                        button.factionName.Localized = true;

                        registeredFactionButtons.Add(button);

                        Debug.Log("[ObraVel] 已启用派系本地化: Abyssal");
                    }

                    yield return null;
                }
            }

            /// <summary>
            /// Handler for buttons spawned by a unit layout. It reads the button's private name
            /// text by reflection and looks up the blueprint for the button's unit ID. For custom
            /// units only, it points the text at the blueprint's entity name as a locale key. When
            /// that name is "方舟", the English table maps it to "Ark".
            /// </summary>
            private void OnUnitButtonSpawned(UnitButton button)
            {
                if (button == null)
                    return;

                // Any exception is caught and logged here, so a failure on one button does not
                // escape into the layout that raised the event.
                try
                {
                    FieldInfo unitNameField = typeof(UnitButton).GetField("m_unitName", BindingFlags.NonPublic | BindingFlags.Instance);

                    if (unitNameField == null)
                    {
                        Debug.LogError("[ObraVel] 找不到 UnitButton.m_unitName");
                        return;
                    }

                    LocalizeText unitNameText = unitNameField.GetValue(button) as LocalizeText;

                    if (unitNameText == null)
                    {
                        Debug.LogError("[ObraVel] UnitButton.m_unitName == null");
                        return;
                    }

                    UnitBlueprint unit = ContentDatabase.Instance().GetUnitBlueprint(button.UnitID);

                    if (unit == null)
                        return;

                    // Built-in units are returned from untouched and keep their own localization.
                    if (!unit.IsCustomUnit)
                        return;

                    unitNameText.Localized = true;
                    unitNameText.LocaleID = unit.Entity.Name;

                    Debug.Log("[ObraVel] 已启用单位本地化: " + unit.Entity.Name);
                }
                catch (Exception e)
                {
                    Debug.LogError(
                        "[ObraVel] UnitButton 本地化失败: " + e
                    );
                }
            }
        }

        /// <summary>
        /// Writes translations straight into the Localizer's private static table for the move
        /// keys, every unit name and the faction. It repeats the readiness check of
        /// WaitForLocalization and returns with a logged error if the field, the table or any of
        /// the nine languages is missing. The indexer adds a key or replaces an existing value, so
        /// running it again just rewrites the same entries.
        /// </summary>
        private static void RegisterMoveLocalization()
        {
            FieldInfo localizationField = typeof(Localizer).GetField("m_localization", BindingFlags.NonPublic | BindingFlags.Static);

            if (localizationField == null)
            {
                Debug.LogError("[ObraVel] 找不到 Localizer.m_localization");
                return;
            }

            Dictionary<Localizer.Language, Dictionary<string, string>> localization = localizationField.GetValue(null) as Dictionary<Localizer.Language, Dictionary<string, string>>;

            if (localization == null)
            {
                Debug.LogError("[ObraVel] Localizer.m_localization 获取失败");
                return;
            }

            Localizer.Language[] languages = new Localizer.Language[]
            {
                Localizer.Language.English,
                Localizer.Language.French,
                Localizer.Language.Italian,
                Localizer.Language.German,
                Localizer.Language.Spanish,
                Localizer.Language.Portuguese,
                Localizer.Language.Russian,
                Localizer.Language.Chinese,
                Localizer.Language.Japanese
            };

            foreach (Localizer.Language language in languages)
            {
                if (!localization.ContainsKey(language) || localization[language] == null)
                {
                    Debug.LogError("[ObraVel] Localizer 语言尚未完全初始化：" + language);
                    return;
                }
            }

            // ==================== 技能名称多语言 ====================

            // Abyssal Summon
            localization[Localizer.Language.English]["Abyssal Summon"] = "Abyssal Summon";
            // The Abyssal Summon key is written one language at a time rather than through
            // AddLocalization; the result is the same nine entries.
            localization[Localizer.Language.French]["Abyssal Summon"] = "Invocation abyssale";
            localization[Localizer.Language.Italian]["Abyssal Summon"] = "Evocazione abissale";
            localization[Localizer.Language.German]["Abyssal Summon"] = "Abyssale Beschwörung";
            localization[Localizer.Language.Spanish]["Abyssal Summon"] = "Invocación abisal";
            localization[Localizer.Language.Portuguese]["Abyssal Summon"] = "Invocação abissal";
            localization[Localizer.Language.Russian]["Abyssal Summon"] = "Бездонный призыв";
            localization[Localizer.Language.Chinese]["Abyssal Summon"] = "深渊召唤";
            localization[Localizer.Language.Japanese]["Abyssal Summon"] = "深淵召喚";

            // Keys are exact strings and must be spelled as the lookup asks for them, spacing and
            // case included: "FootballCharge" has no space while "Death Aura" and "IceEmperor
            // Call" do.
            AddLocalization(localization, "FootballCharge", "Football Charge", "Charge de football américain", "Carica di football americano", "Football-Ansturm", "Embestida de fútbol americano", "Investida de futebol americano", "Рывок футболиста", "橄榄球撞击", "アメフトタックル");

            AddLocalization(localization, "Death Aura", "Ring of Death", "Cercle de la mort", "Anello della morte", "Ring des Todes", "Anillo de la muerte", "Anel da morte", "Кольцо смерти", "死亡之环", "死の輪");

            AddLocalization(localization, "IceEmperor Call", "Ice Emperor Summon", "Invocation de l’empereur des glaces", "Evocazione dell’imperatore del ghiaccio", "Beschwörung des Eiskaisers", "Invocación del emperador de hielo", "Invocação do imperador do gelo", "Призыв ледяного императора", "冰帝召唤", "氷帝の召喚");

            // 中文单位名称多语言
            AddLocalization(localization, "时光之主", "Time Lord", "Seigneur du Temps", "Signore del Tempo", "Zeitherrscher", "Señor del Tiempo", "Senhor do Tempo", "Повелитель времени", "时光之主", "時の支配者");
            // Unit keys are the names passed to NewUnit in the constructor. The Chinese column
            // repeats the key, so Chinese shows the name as written there.
            AddLocalization(localization, "方舟", "Ark", "Arche", "Arca", "Arche", "Arca", "Arca", "Ковчег", "方舟", "箱舟");
            AddLocalization(localization, "虚空领主", "Void Lord", "Seigneur du Vide", "Signore del Vuoto", "Leerenfürst", "Señor del Vacío", "Senhor do Vazio", "Владыка Пустоты", "虚空领主", "虚空の君主");
            AddLocalization(localization, "lucky", "Lucky", "Lucky", "Lucky", "Lucky", "Lucky", "Lucky", "Лаки", "lucky", "ラッキー");
            AddLocalization(localization, "摔跤手", "Wrestler", "Lutteur", "Lottatore", "Wrestler", "Luchador", "Lutador", "Борец", "摔跤手", "レスラー");
            AddLocalization(localization, "大厨", "Chef", "Chef", "Chef", "Koch", "Chef", "Chef", "Шеф-повар", "大厨", "シェフ");
            AddLocalization(localization, "燕双鹰", "Yan Shuangying", "Yan Shuangying", "Yan Shuangying", "Yan Shuangying", "Yan Shuangying", "Yan Shuangying", "Янь Шуанъин", "燕双鹰", "燕双鷹");
            AddLocalization(localization, "鸡腿盾兵", "Chicken Leg Shieldbearer", "Porte-bouclier à cuisse de poulet", "Portascudo con coscia di pollo", "Hühnerkeulen-Schildträger", "Portaescudos de muslo de pollo", "Porta-escudo de coxa de frango", "Щитоносец с куриной ножкой", "鸡腿盾兵", "チキンレッグ・シールドベアラー");
            AddLocalization(localization, "冰帝", "Ice Emperor", "Empereur de Glace", "Imperatore del Ghiaccio", "Eiskaiser", "Emperador de Hielo", "Imperador de Gelo", "Ледяной император", "冰帝", "氷帝");
            AddLocalization(localization, "电光人", "Electro", "Électro", "Electro", "Electro", "Electro", "Electro", "Электро", "电光人", "エレクトロ");
            AddLocalization(localization, "拖把大爷", "Mop Grandpa", "Grand-père à la serpillière", "Nonno Mop", "Mopp-Großvater", "Abuelo de la fregona", "Vovô do esfregão", "Дедушка с шваброй", "拖把大爷", "モップおじさん");
            AddLocalization(localization, "精神念师", "Psychic", "Psychique", "Psionico", "Psi", "Psíquico", "Psíquico", "Псионик", "精神念师", "サイキック");
            AddLocalization(localization, "玉面手雷王", "Grenade King", "Roi des Grenades", "Re delle Granate", "Granatenkönig", "Rey de las Granadas", "Rei das Granadas", "Король гранат", "玉面手雷王", "グレネードキング");
            AddLocalization(localization, "橄榄球手", "Football Player", "Joueur de football américain", "Giocatore di football americano", "Footballspieler", "Jugador de fútbol americano", "Jogador de futebol americano", "Игрок в американский футбол", "橄榄球手", "アメリカンフットボール選手");
            // The faction key is the locale ID that RegisterFactionButtons matches. Every language
            // except Chinese and Japanese shows the word "Abyssal" unchanged.
            AddLocalization(localization, "Abyssal", "Abyssal", "Abyssal", "Abyssal", "Abyssal", "Abyssal", "Abyssal", "Abyssal", "深渊", "アビサル");

            Debug.Log("[ObraVel] 技能多语言注册成功: Abyssal Summon, FootballCharge, Death Aura, IceEmperor Call");
        }
        /// <summary>
        /// Argument order is fixed: en, fr, it, de, es, pt, ru, zh, ja.
        /// Swapping two arguments files a translation under the wrong language without any error.
        /// </summary>
        private static void AddLocalization(Dictionary<Localizer.Language, Dictionary<string, string>> localization, string key, string en, string fr, string it, string de, string es, string pt, string ru, string zh, string ja)
        {
            // Each line indexes the outer table directly, so a language missing from it throws
            // KeyNotFoundException; RegisterMoveLocalization checks all nine before calling this.
            localization[Localizer.Language.English][key] = en;
            localization[Localizer.Language.French][key] = fr;
            localization[Localizer.Language.Italian][key] = it;
            localization[Localizer.Language.German][key] = de;
            localization[Localizer.Language.Spanish][key] = es;
            localization[Localizer.Language.Portuguese][key] = pt;
            localization[Localizer.Language.Russian][key] = ru;
            localization[Localizer.Language.Chinese][key] = zh;
            localization[Localizer.Language.Japanese][key] = ja;
        }

    }
}
