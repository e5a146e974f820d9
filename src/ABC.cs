/*
 * Immutable value type holding three doubles, a, b and c, assigned only through its constructor.
 */
using UnityEngine;

/// <summary>
/// 数字缩写
/// </summary>
public struct ABC
{

    public double a { get; }
    public double b { get; }
    public double c { get; }

    public ABC(double a, double b, double c)
    {
        this.a = a;
        this.b = b;
        this.c = c;
    }

}
