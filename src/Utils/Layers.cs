/*
 * Recursive layer helpers over a transform and all its descendants: one records each layer into a
 * LayersInfo, one sets a single layer on all of them, and one restores the recorded layers.
 */
using UnityEngine;

namespace Utils
{
    public class Layers
    {
        public static void CollectLayersInfo(Transform obj, LayersInfo layersInfo)
        {
            layersInfo[obj] = obj.gameObject.layer;

            foreach (Transform o in obj)
            {
                CollectLayersInfo(o, layersInfo);
            }
        }
        public static void SetLayerReqursive(Transform obj, int iLayerId)
        {
            obj.gameObject.layer = iLayerId;

            foreach (Transform o in obj)
            {
                SetLayerReqursive(o, iLayerId);
            }
        }

        public static void SetLayerReqursive(Transform obj, LayersInfo layersInfo)
        {
            // Every transform in the subtree must have been recorded, or the dictionary lookup
            // throws.
            obj.gameObject.layer = layersInfo[obj];

            foreach (Transform o in obj)
            {
                SetLayerReqursive(o, layersInfo);
            }
        }
    }
}
