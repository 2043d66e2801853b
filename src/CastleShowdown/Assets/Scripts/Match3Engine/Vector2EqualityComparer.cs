/*
 * Compares vectors by exact float equality, and hashes by multiplying x's hash by 397 and XOR-ing
 * with y's.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Vector2EqualityComparer : IEqualityComparer<Vector2>
    {
        public bool Equals(Vector2 a, Vector2 b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public int GetHashCode(Vector2 v)
        {
            return v.x.GetHashCode() * 397 ^ v.y.GetHashCode();
        }
    }
}
