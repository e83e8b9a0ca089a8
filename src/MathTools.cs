/*
 * Static helpers: an integer 2D coordinate with a grid bounds test, per-component Vector3 multiply
 * and divide, and a rectangle containment test.
 */
using UnityEngine;

public static class MathTools
{
    public struct IntVector2
    {
        public int x;
        public int y;

        public IntVector2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Lower bounds are inclusive and upper ones exclusive: with maxX 5, x from 0 to 4 passes.
        /// </summary>
        public bool CheckBounds(int maxX, int maxY)
        {
            return (x >= 0 && y >= 0 && x < maxX && y < maxY);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }

    public static Vector3 TermwiseProduct(Vector3 v1, Vector3 v2)
    {
        return new Vector3(v1.x * v2.x, v1.y * v2.y, v1.z * v2.z);
    }

    public static Vector3 TermwiseDivision(Vector3 v1, Vector3 v2)
    {
        // A zero component in v2 gives infinity or NaN on that axis, following float division.
        return new Vector3(v1.x / v2.x, v1.y / v2.y, v1.z / v2.z);
    }

    public static bool CheckBounds(Vector2 min, Vector2 max, Vector2 pos)
    {
        return (pos.x >= min.x && pos.x < max.x && pos.y >= min.y && pos.y < max.y);
    }
}
