// Stand-in for SuperTiled2Unity's run-time SuperObject component: one object of a Tiled map as
// plain data, placed by the host as the map importer would. Coordinates are Tiled pixels, y down.

using UnityEngine;

namespace SuperTiled2Unity
{
    public class SuperObject : MonoBehaviour
    {
        public string m_TiledName;
        public string m_Type;
        public float m_X;
        public float m_Y;
    }
}
