/*
 * Registers a BepInEx plugin that, when Unity calls Awake, logs a startup message, initializes the
 * asset importer, then constructs Main.
 */
using BepInEx;
using UnityEngine;

namespace ObraVel {
    [BepInPlugin("obravel.mod", "ObraVel Mod", "1.0.0")]
    [BepInDependency("org.bepinex.plugins.SLMAcore", BepInDependency.DependencyFlags.SoftDependency)]
    public class Launcher : BaseUnityPlugin {
        void Awake() {
            Debug.Log("[ObraVel] Starting in Awake after optional SLMAcore dependency initialization.");
            // Runs before Main is constructed on the next line.
            AssetManagement.AssetImporter.Initialize();
            new Main();
        }
    }
}
