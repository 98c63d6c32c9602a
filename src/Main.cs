/*
 * Raises metallic and gloss values on every loaded material whose lowercase name contains one of a
 * set of substrings, and adjusts reflection probes per scene. SetMats runs on Awake, on each F1
 * press and from the scene-loaded handler. While refprob is true, each scene load leads to chapter
 * 1, where a probe is captured before the main menu loads.
 */
using System.Collections.Generic;
using BepInEx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NORTALIA
{

    [BepInPlugin("org.bepinex.plugins.MetalMetals", "MetalMetals", "1.0.0")]
    public class Main : BaseUnityPlugin
    {
        /// <summary>
        /// Stays true until the chapter 1 probe is captured; while true, every scene load ends by
        /// loading chapter 1.
        /// </summary>
        public static bool refprob = true;
        /// <summary>
        /// Lets the handler rerun SetMats once, on the first load after the capture.
        /// </summary>
        public static bool UCmats = true;

        public void Awake()
        {
            SetMats();

            SceneManager.sceneLoaded += OnLevelFinishedLoading; //When other mods are loaded whenever the scene loads, this allows reflection probes to showup on precustom scenes

        }
        public void SetMats()
        {
            List<string> MetalMats = new List<string>();

            MetalMats.Add("metal");
            MetalMats.Add("brass");
            MetalMats.Add("gold");
            MetalMats.Add("blade");
            MetalMats.Add("sword 2");
            MetalMats.Add("rim");
            MetalMats.Add("phong");
            MetalMats.Add("m_halloween_grey");
            MetalMats.Add("valkyrie_spear");
            // Adds the bare numbers 64 through 76, thirteen entries, so a material named "Mat_70"
            // matches on "70".
            for (int i = 64; i < 77; i++)
            {
                MetalMats.Add(i.ToString());
            }

            Debug.Log("Loaded MetalMetals Successfully");

            Material[] UnityMats = Resources.FindObjectsOfTypeAll<Material>();
            foreach (Material m in UnityMats)
            {
                foreach (string s in MetalMats)
                {
                    // A material named "Gold_Rim" matches both "gold" and "rim" and gets the same
                    // values twice.
                    if (m.name.ToLower().Contains(s))
                    {
                        m.SetFloat("_Metallic", 0.9f);
                        m.SetFloat("_Glossiness", 0.9f);
                        // Clearing this keyword and setting the float to 1 turns specular
                        // highlights back on for shaders with that toggle.
                        m.DisableKeyword("_SPECULARHIGHLIGHTS_OFF");
                        m.SetFloat("_SpecularHighlights", 1f);
                    }
                }
            }
        }

        public void Update()
        {
            if (Input.GetKeyDown(KeyCode.F1))
            {
                SetMats();
            }
        }

        private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
        {
            // This is the main menu load requested below.
            if (refprob == false && UCmats == true)
            {
                UCmats = false;
                SetMats();
            }


            if (scene.name == "03_Lvl1_Ancient_VC" && refprob == true) //Adding a custom reflection probe to precustom chap 1
            {
                ReflectionProbe Refprobe = FindObjectOfType<ReflectionProbe>();

                // Loader keeps this object with DontDestroyOnLoad, so the reparented probe carries
                // into later scenes, where its name marks it.
                Refprobe.transform.parent = gameObject.transform;
                Refprobe.gameObject.name = "CUSTOMPROBE";
                Debug.Log("Adding Reflection Probe");
                Debug.Log(Refprobe);
                refprob = false;


                SetMats(); //Fixing mats again

                SceneManager.LoadScene("MainMenu"); //Since all this while the scene was still loading the other mods pushed the scene back, so this fixes this by going to the main menu and back to chap 1

            }
            // False right after a capture; otherwise any other scene is redirected to chapter 1.
            if (refprob == true)
            {
                SceneManager.LoadScene("03_Lvl1_Ancient_VC");
            }

            if (scene.name == "09_Lvl1_Western_VC") //Driftwood
            {
                ReflectionProbe[] reflprobes = FindObjectsOfType<ReflectionProbe>();

                foreach (ReflectionProbe p in reflprobes)
                {
                    if (p.gameObject.name != "CUSTOMPROBE")
                    {
                        // Removes only the probe component, so the carried custom probe lights the
                        // scene.
                        Destroy(p);
                    }
                }

            }

            if (scene.name == "02_Lvl1_Farmer_VC") //lowland lvl 1
            {
                ReflectionProbe[] reflprobes = FindObjectsOfType<ReflectionProbe>();

                foreach (ReflectionProbe p in reflprobes)
                {
                    if (p.gameObject.name != "CUSTOMPROBE")
                    {
                        Destroy(p);
                    }
                }


            }

            if (scene.name == "02_Lvl2_Farmer_VC") //lowland lvl 2
            {
                ReflectionProbe[] reflprobes = FindObjectsOfType<ReflectionProbe>();

                foreach (ReflectionProbe p in reflprobes)
                {
                    if (p.gameObject.name != "CUSTOMPROBE")
                    {
                        Destroy(p);
                    }
                }


            }

            if (scene.name == "09_Lvl1_Fantasy_Evil_VC") //Witch
            {
                ReflectionProbe[] reflprobes = FindObjectsOfType<ReflectionProbe>();

                foreach (ReflectionProbe p in reflprobes)
                {
                    if (p.gameObject.name != "CUSTOMPROBE")
                    {
                        // The Witch scene keeps its own probes but doubles their intensity.
                        p.intensity = 2f;
                    }
                }


            }
        }


    }


}
