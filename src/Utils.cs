/*
 * Appends row × row cell centres over a width × height area. For example, row 2 over 100 × 100
 * gives (25,25), (75,25), (25,75) and (75,75).
 */
using System.Collections.Generic;
using UnityEngine;

public class Utils
{
	public static void GetStartPositions(int row, float width, float height, ref List<Vector2> positions)
	{
		for (int y = 0; y < row; ++y)
		{
			for (int x = 0; x < row; ++x)
			{
				positions.Add(new Vector2((x + 0.5f) * width / row, (y + 0.5f) * height / row));
			}
		}
	}
}
