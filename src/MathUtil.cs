/*
 * Truncates floats, alone or per Vector3 component, toward zero to a given number of decimals.
 */
using System;
using UnityEngine;

public class MathUtil : UnityEngine.Object
{
	public static float toPrecision(float val, int decimalCount = 4) 
	{
		float sc = Mathf.Pow(10, decimalCount);

		// Flooring positives and ceiling the rest both cut toward zero: at 4 decimals 1.23456
		// becomes 1.2345 and -1.23456 becomes -1.2345.
		return (val > 0 ? Mathf.FloorToInt(val * sc) : Mathf.CeilToInt(val * sc)) / sc;
	}

	public static Vector3 toPrecision(Vector3 val, int decimalCount = 4) 
	{
		return new Vector3(toPrecision(val.x, decimalCount), toPrecision(val.y, decimalCount), toPrecision(val.z, decimalCount));
	}
}
