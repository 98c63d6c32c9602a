/*
 * Tests the plugin in the stub game with xUnit. Each test begins with Start, which resets the
 * game, sets Main.refprob and Main.UCmats to true, makes the named materials with highlights off
 * and attaches the loader as BepInEx would. The tests then load scenes and run frames, and check
 * material floats, keywords and the reflection probes left alive.
 */
using System;
using System.Linq;
using NORTALIA;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class JobTests
{
    /// <summary>
    /// A material counts as metallic only when both floats are 0.9, the highlight float is 1 and
    /// the highlights-off keyword is gone.
    /// </summary>
    static bool Metallic(Material m) => m.GetFloat("_Metallic") == 0.9f && m.GetFloat("_Glossiness") == 0.9f
        && m.GetFloat("_SpecularHighlights") == 1f && !m.IsKeywordEnabled("_SPECULARHIGHLIGHTS_OFF");

    static ReflectionProbe[] Probes() => UnityEngine.Object.FindObjectsOfType<ReflectionProbe>();

    // A fresh game whose scenes each hold one probe, with the plugin loaded as BepInEx loads it.
    static Material[] Start(params string[] names)
    {
        Game.Reset();
        // Game.Reset leaves these statics alone, and a test below shows they end false after a
        // first load, so every test sets them again.
        Main.refprob = Main.UCmats = true;
        Game.SceneContents = scene => new GameObject(scene).AddComponent<ReflectionProbe>();
        Material[] materials = names.Select(name => new Material(name)).ToArray();
        foreach (Material m in materials)
        {
            m.EnableKeyword("_SPECULARHIGHLIGHTS_OFF");
        }
        typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(Type.GetType("NORTALIA.Loader, MetalMetals")).Invoke(new GameObject("Manager"), null);
        return materials;
    }

    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        // Four frames, as in the example, so anything reacting to the load over the following
        // frames has run.
        for (int i = 0; i < 4; i++)
        {
            Game.Frame();
        }
    }

    [Fact]
    public void LoadingMakesOnlyMatchedMaterialsMetallic()
    {
        Material[] m = Start("Gold Trim", "plate_76", "plate_77", "Skin");
        Assert.True(Metallic(m[0]) && Metallic(m[1]));
        Assert.Equal(0f, m[2].GetFloat("_Metallic"));
        // "Skin" is not matched, so its keyword stays on.
        Assert.True(m[3].IsKeywordEnabled("_SPECULARHIGHLIGHTS_OFF"));
    }

    [Fact]
    public void F1ReappliesTheMetalPass()
    {
        Material m = Start("Sword Blade")[0];
        m.SetFloat("_Metallic", 0f);
        // An F2 frame leaves the zeroed value in place. Only the F1 frame makes the material
        // metallic again.
        Game.Frame(KeyCode.F2);
        Assert.False(Metallic(m));
        Game.Frame(KeyCode.F1);
        Assert.True(Metallic(m));
    }

    [Fact]
    public void FirstLoadCapturesChapterOneProbeThenGoesToMenu()
    {
        Material m = Start("brass")[0];
        SceneManager.LoadScene("Intro");
        Game.Frame();
        Game.Frame();
        m.SetFloat("_Metallic", 0f);
        Game.Frame();
        Game.Frame();
        Assert.False(Main.refprob || Main.UCmats);
        Assert.True(Metallic(m));
        // FindObjectsOfType keeps creation order: the CUSTOMPROBE outlives the Intro scene and
        // comes before the MainMenu scene's own probe.
        Assert.Equal(new[] { "CUSTOMPROBE", "MainMenu" }, Probes().Select(p => p.name));
        Assert.Equal("MetalMetals", Probes()[0].transform.parent.name);
    }

    [Theory]
    [InlineData("09_Lvl1_Western_VC")]
    [InlineData("02_Lvl1_Farmer_VC")]
    [InlineData("02_Lvl2_Farmer_VC")]
    public void StockProbesAreRemoved(string scene)
    {
        Start();
        Load("MainMenu");
        Load(scene);
        // Only CUSTOMPROBE is left, so the scene's own probe was removed.
        Assert.Equal("CUSTOMPROBE", Assert.Single(Probes()).name);
    }

    [Fact]
    public void WitchLevelProbesAreBrightened()
    {
        Start();
        Load("MainMenu");
        Load("09_Lvl1_Fantasy_Evil_VC");
        // CUSTOMPROBE, created first, keeps the default intensity of 1, while the scene's probe
        // goes from 1 to 2.
        Assert.Equal(new[] { 1f, 2f }, Probes().Select(p => p.intensity));
    }
}
