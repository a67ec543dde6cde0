/*
 * Integer grid coordinate on the x and z axes, with component-wise addition, subtraction, scaling
 * and equality; structs are copied, so the operators never change the caller's values.
 */
using System;
using UnityEngine;

[System.Serializable]
public struct IntVector2
{
    public int x, z;

    public IntVector2(int x, int z)
    {
        this.x = x;
        this.z = z;
    }

    /// <summary>
    /// Example: (2, 3) + (1, -1) gives (3, 2); a is a copy, so the caller's value is untouched.
    /// </summary>
    public static IntVector2 operator +(IntVector2 a, IntVector2 b)
    {
        a.x += b.x;
        a.z += b.z;
        return a;
    }

    public static IntVector2 operator -(IntVector2 a, IntVector2 b)
    {
        return new IntVector2(a.x - b.x, a.z - b.z);
    }

    public static IntVector2 operator *(IntVector2 a, int b)
    {
        a.x *= b;
        a.z *= b;
        return a;
    }

    public static bool operator !=(IntVector2 a, IntVector2 b)
    {
        return a.x != b.x || a.z != b.z;
    }

    public static bool operator ==(IntVector2 a, IntVector2 b)
    {
        return a.x == b.x && a.z == b.z;
    }

    public override string ToString()
    {
        return x + ", " + z;
    }
}
