/*
 * Maps each transform to its recorded layer, as a snapshot for restoring.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Utils
{
    public class LayersInfo : Dictionary<Transform, int>
    {
    }
}
