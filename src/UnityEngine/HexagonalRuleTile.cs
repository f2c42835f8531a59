/*
 * A generic hexagonal rule tile that reports its type argument T as the neighbor type.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public class HexagonalRuleTile<T> : HexagonalRuleTile {
        public sealed override Type m_NeighborType { get => typeof(T); }
    }
}
