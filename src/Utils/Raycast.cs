/*
 * Raycasts while ignoring given objects: their whole hierarchies are moved to layer 31, the ray
 * runs with a mask that excludes that layer, and the recorded layers are put back afterwards.
 */
using UnityEngine;

namespace Utils
{
    public class Raycast
    {
        public const int IgnoredLayerId = 31;
        /// <summary>
        /// int.MaxValue sets bits 0 to 30, so every layer except 31 can be hit.
        /// </summary>
        public const int IgnoredMask = int.MaxValue;

        public static bool Cast(Vector3 vFrom, Vector3 vTo, out RaycastHit hitInfo, float fDist, Transform ignoreObject)
        {
            var ignoreObjects = new Transform[1] {ignoreObject};
            return Cast(vFrom, vTo, out hitInfo, fDist, ignoreObjects);
        }

        public static bool Cast(Vector3 vFrom, Vector3 vTo, out RaycastHit hitInfo, float fDist, Transform[] ignoreObjects)
        {
            LayersInfo arLayers = new LayersInfo();


            foreach (var o in ignoreObjects)
            {
                // Layers are recorded before they are overwritten, so the restore gets the
                // original values.
                Utils.Layers.CollectLayersInfo(o, arLayers);
                Utils.Layers.SetLayerReqursive(o, IgnoredLayerId);
            }

            // The ray starts at vFrom and points toward vTo.
            var bRes = Physics.Raycast(vFrom, vTo - vFrom, out hitInfo, fDist, IgnoredMask);


            foreach (var o in ignoreObjects)
                Utils.Layers.SetLayerReqursive(o, arLayers);


            return bRes;
        }
    }
}
