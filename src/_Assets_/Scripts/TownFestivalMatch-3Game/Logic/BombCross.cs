/*
 * Bomb variant that holds only data: an order of sides to explode, and a radius limited to 1..3.
 */
using UnityEngine;

namespace Match3Engine
{
	public class BombCross : BombBase
	{
		public enum Directions
		{
			Right, Up, Left, Down
		}

		public Directions[] prioritySideExplode = new[]
		{
			Directions.Right, Directions.Up, Directions.Left, Directions.Down
		};

		[Range(1, 3)]
		public int Radius = 1;
	}
}
