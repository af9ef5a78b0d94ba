/*
 * Wraps a float of radians, with implicit conversions both ways. Normalize folds the value into
 * [0, 2π); for example, -π/2 becomes 3π/2.
 */
using UnityEngine;

public struct Angle
{
	float m_radians;

	public Angle(float radians)
	{
		m_radians = radians;
	}

	public static implicit operator float(Angle angle)
	{
		return angle.m_radians;
	}

	public static implicit operator Angle(float radians)
	{
		return new Angle(radians);
	}

	public static Angle FromDeg(float degrees)
	{
		return degrees * Mathf.PI / 180f;
	}

	public void Normalize()
	{
		m_radians %= 2 * Mathf.PI;
		if (m_radians < 0)
		{
			m_radians += 2 * Mathf.PI;
		}
	}
}
