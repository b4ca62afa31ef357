// Stand-in for SuperTiled2Unity's CustomProperty: one custom property of a Tiled map object
// (name, Tiled type name such as "float", value as text).

using System;

namespace SuperTiled2Unity
{
    [Serializable]
    public class CustomProperty
    {
        public string m_Name;
        public string m_Type;
        public string m_Value;
    }
}
