// Stand-in for the sharing plug-in (UM_ShareUtility): prints what would be shared; no network.
public static class UM_ShareUtility
{
    public static void ShareMedia(string caption, string message, UnityEngine.Texture2D texture)
    {
        UnityEngine.Debug.Log("Share: " + message + " [" + texture.width + " x " + texture.height + "]");
    }
}
