// Stand-in for Unity's 2D Tilemap Extras package: the hexagonal rule tile that the game's generic tile
// derives from. No tiles are drawn.
using System;

namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : ScriptableObject { }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine
{
    public class HexagonalRuleTile : Tilemaps.TileBase
    {
        /// <summary>The type whose neighbour rules the tile follows.</summary>
        public virtual Type m_NeighborType { get => typeof(HexagonalRuleTile); }
    }
}
