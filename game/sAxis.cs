/*
 * A pair of float axis values, copied by value as a struct.
 */
using UnityEngine;

public struct sAxis
{
    public float x;
    public float y;
}
