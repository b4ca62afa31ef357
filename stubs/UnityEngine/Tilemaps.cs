// Stand-in for the Unity engine: the Tilemaps namespace, which ObjectSpawner.cs imports and uses nothing of.
namespace UnityEngine.Tilemaps {
    public class Tilemap : Component {
    }
}
