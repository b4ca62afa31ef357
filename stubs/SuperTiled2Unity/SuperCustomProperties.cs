// Stand-in for SuperTiled2Unity's run-time SuperCustomProperties component: the custom
// properties of a Tiled map object as plain data, placed by the host as the map importer would.

using System.Collections.Generic;
using UnityEngine;

namespace SuperTiled2Unity
{
    public class SuperCustomProperties : MonoBehaviour
    {
        public List<CustomProperty> m_Properties = new List<CustomProperty>();
    }
}
