// Plays the host's part: BepInEx loading the plugin, and the game's scenes, frames and keys.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// Material names come from the command-line arguments if any are given, otherwise from a fixed
// list of four, and each Material adds itself to the engine's live objects as it is built, so
// later searches find it.
Material[] materials = Array.ConvertAll(args.Length > 0 ? args : new[] { "Gold Trim", "Sword Blade", "Armor_70", "Skin" }, name => new Material(name));
foreach (Material m in materials)
{
    // Every material starts with specular highlights switched off, so the printout shows whether
    // anything turned this keyword back off.
    m.EnableKeyword("_SPECULARHIGHLIGHTS_OFF");
}
// Each scene loaded from here on holds one GameObject named after the scene, carrying a
// ReflectionProbe.
Game.SceneContents = scene => new GameObject(scene).AddComponent<ReflectionProbe>();
// The loader type is resolved by name from the MetalMetals assembly and attached through
// reflection, as BepInEx would, and AddComponent runs its Awake at once.
typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(Type.GetType("NORTALIA.Loader, MetalMetals")).Invoke(new GameObject("BepInEx_Manager"), null);

void Step(string title, KeyCode? key = null, string scene = null)
{
    if (scene != null)
    {
        SceneManager.LoadScene(scene);
    }
    // A load only takes effect at the next frame, so four frames follow it to let per-frame Update
    // code react, while a key step needs a single frame to deliver the key.
    for (int i = 0; i < (scene == null ? 1 : 4); i++)
    {
        Game.Frame(key);
    }
    Console.WriteLine("== " + title);
    foreach (Material m in Resources.FindObjectsOfTypeAll<Material>())
    {
        Console.WriteLine($"  {m.name}: metallic {m.GetFloat("_Metallic")}, glossiness {m.GetFloat("_Glossiness")}, highlights {m.GetFloat("_SpecularHighlights")}, highlights off {m.IsKeywordEnabled("_SPECULARHIGHLIGHTS_OFF")}");
    }
    foreach (ReflectionProbe p in UnityEngine.Object.FindObjectsOfType<ReflectionProbe>())
    {
        Console.WriteLine($"  probe {p.name}: intensity {p.intensity}, parent {p.transform.parent?.name ?? "none"}");
    }
}

Step("Plugin loaded");
Step("MainMenu loaded, probe captured", scene: "MainMenu");
Step("Driftwood", scene: "09_Lvl1_Western_VC");
Step("Witch level", scene: "09_Lvl1_Fantasy_Evil_VC");
// The first material's metallic value is zeroed so the following F2 and F1 steps show whether it
// gets restored.
materials[0].SetFloat("_Metallic", 0f);
Step("F2 after resetting " + materials[0].name, KeyCode.F2);
Step("F1", KeyCode.F1);
