// Stand-in for Unity Ads' show result (UnityEngine.Advertisements.ShowResult): the outcome that Show passes to the callback.
namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Finished
    }
}
