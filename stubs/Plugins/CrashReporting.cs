// Stand-in for Unity's crash reporting (UnityEngine.CrashLog.CrashReporting): prints that it was started; no network.
namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static void Init(string projectId, string version, string gameObjectName)
        {
            UnityEngine.Debug.Log("CrashReporting: started for " + projectId);
        }
    }
}
