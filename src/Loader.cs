/*
 * Creates a GameObject that survives scene loads and attaches the Main component to it.
 */
using BepInEx;
using UnityEngine;

namespace NORTALIA
{
    [BepInPlugin("org.bepinex.plugins.MetalMetals", "MetalMetals", "1.0.0")]
    class Loader : BaseUnityPlugin
    {
        void Awake()
        {
            GameObject metalMetals = new GameObject("MetalMetals");
            DontDestroyOnLoad(metalMetals);
            metalMetals.AddComponent<Main>();
        }
    }
}
