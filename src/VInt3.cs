/*
 * Fixed-point three-axis value kept in thousandths; vec3 divides each axis by 1000 for rendering,
 * and Save and Load write and read x, y, z in that order, so the two must stay matched.
 */
using System;
using UnityEngine;

/// <summary>
/// 定点三维向量：特效的位置、缩放、旋转按千分之一存储（1.5 存为 1500）。
/// </summary>
[Serializable]
public struct VInt3
{
    public int x;
    public int y;
    public int z;

    /// <summary>
    /// The value in render units: (1500, -250, 0) becomes (1.5, -0.25, 0).
    /// </summary>
    public Vector3 vec3
    {
        get
        {
            return new Vector3(x / 1000f, y / 1000f, z / 1000f);
        }
    }

    public void Save(ByteArray ba)
    {
        ba.Write(x);
        ba.Write(y);
        ba.Write(z);
    }

    public void Load(ByteArray ba)
    {
        x = ba.Read_int();
        y = ba.Read_int();
        z = ba.Read_int();
    }
}
