// Stand-in's own: puts every plug-in stand-in back to its start state (Host.Reset calls it).
namespace UnityEngine
{
    internal static class Plugins
    {
        internal static void Reset()
        {
            UM_GameServiceManager.Reset();
            GoogleMobileAd.Reset();
            Advertisements.Advertisement.Reset();
        }
    }
}
