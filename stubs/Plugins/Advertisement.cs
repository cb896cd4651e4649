// Stand-in for Unity Ads (UnityEngine.Advertisements.Advertisement): supported, ready once initialized, every video plays to the end at once; no network.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }

        internal static void Reset()
        {
            isInitialized = false;
        }

        public static void Initialize(string appId)
        {
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return isInitialized;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            UnityEngine.Debug.Log("Advertisement: " + zoneId + " shown");
            options.resultCallback(ShowResult.Finished);
        }
    }
}
