// The host's part and no more: BepInEx loads the plug-in onto a GameObject, the game runs frames,
// finishes loading its localisation, opens the unit picker and shows the Abyssal units.
// dotnet run --project example [Language]
using System;
using System.Linq;
using System.Reflection;
using BepInEx;
using DM;
using Landfall.TABS;
using UnityEngine;

// The first argument names the language and is matched without regard to case. With no argument
// English is used, and an unknown name makes Enum.Parse throw.
Localizer.CurrentLanguage = args.Length > 0 ? Enum.Parse<Localizer.Language>(args[0], true) : Localizer.Language.English;

// The plug-in type is the first type in the ObraVel assembly that carries BepInPlugin, and First
// throws if no type does.
Type pluginType = Assembly.Load("ObraVel").GetTypes().First(t => t.GetCustomAttribute<BepInPlugin>() != null);
BepInPlugin plugin = pluginType.GetCustomAttribute<BepInPlugin>();
Console.WriteLine($"Loading [{plugin.Name} {plugin.Version}]");
new GameObject("BepInEx_Manager").AddComponent(pluginType);
for (int i = 0; i < 3; i++) Engine.RunFrame();

Localizer.LoadLocalization();
UILayoutGroup layout = new GameObject("Unit Picker").AddComponent<UILayoutGroup>();
layout.m_isUnits = true;
// Only displayed factions get a button, each with a LocalizeText keyed by the faction's entity
// name; that key is how the Abyssal button is found below.
foreach (Faction faction in Resources.FindObjectsOfTypeAll<Faction>().Where(f => f.m_displayFaction))
{
    GameObject buttonObject = new GameObject(faction.Entity.Name + " Faction Button");
    ExpandedFactionButton button = buttonObject.AddComponent<ExpandedFactionButton>();
    button.factionName = buttonObject.AddComponent<LocalizeText>();
    button.factionName.LocaleID = faction.Entity.Name;
}
for (int i = 0; i < 3; i++) Engine.RunFrame();

// Both lookups use First, so the run stops with an exception if the Abyssal faction or its button
// is missing.
Faction abyssal = Resources.FindObjectsOfTypeAll<Faction>().First(f => f.Entity.Name == "Abyssal");
ExpandedFactionButton abyssalButton = UnityEngine.Object.FindObjectsOfType<ExpandedFactionButton>().First(b => b.factionName.LocaleID == "Abyssal");
Console.WriteLine();
Console.WriteLine($"Faction: {abyssalButton.factionName.text} ({abyssal.Units.Length} units)");
foreach (UnitBlueprint unit in abyssal.Units)
{
    UnitButton button = layout.SpawnUnitButton(unit);
    Console.WriteLine($"{button.Label} [{unit.Entity.Name}]: health {unit.health}, cost {unit.cost}");
    PrintWeapon("right", unit.RightWeapon);
    PrintWeapon("left", unit.LeftWeapon);
    Console.WriteLine("  moves: " + string.Join(", ", unit.objectsToSpawnAsChildren.Select(m => Localizer.GetText(m.name))));
}

// An empty hand prints nothing. For a ranged weapon the line adds the projectile count, the
// projectile's name without "(Clone)" and the projectile's own damage, which is a separate field
// from the weapon's.
static void PrintWeapon(string hand, GameObject weapon)
{
    if (weapon == null) return;
    string line = $"  {hand}: {weapon.name}, damage {weapon.GetComponent<Weapon>().damage}";
    GameObject projectile = weapon.GetComponent<RangedWeapon>()?.projectile;
    if (projectile != null)
        line += $", {weapon.GetComponent<RangedWeapon>().projectileCount} x {projectile.name.Replace("(Clone)", "")} at {projectile.GetComponent<Projectile>().damage}";
    Console.WriteLine(line);
}
