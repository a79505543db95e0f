// Stand-in for the game engine: marker.
namespace UnityEngine { }
