// Stand-in for Unity Ads' show options (UnityEngine.Advertisements.ShowOptions): the callback that gets the result.
using System;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }
}
