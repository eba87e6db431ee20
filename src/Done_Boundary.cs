/*
 * A serializable holder for x and z minimum and maximum limits, with no behavior of its own.
 */
using UnityEngine;

[System.Serializable]
public class Done_Boundary
{
	public float xMin, xMax, zMin, zMax;
}
