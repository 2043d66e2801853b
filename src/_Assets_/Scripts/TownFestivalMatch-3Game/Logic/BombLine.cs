/*
 * Line bomb with a horizontal or vertical orientation. A horizontal bomb can be flipped 180
 * degrees, and LateUpdate reapplies that rotation every frame; a vertical bomb ignores flipping.
 * Swapping orientation rotates it by DirAngles[0] for horizontal and DirAngles[1] for vertical. A
 * randomly picked front or back side mirrors the art of horizontal bombs only.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
	public class BombLine : BombBase
	{
		private enum BombDirections
		{
			Front,
			Back
		}

		public float[] DirAngles;

		public Directions lineDirection = Directions.Horisontal;

		private BombDirections _bombDir;

		public bool IsFlipped { get; private set; }

		public void UpdateBombTransformDirection(GameObject art)
		{
			if (art != null)
			{
				if (_bombDir == BombDirections.Back)
				{
					if (lineDirection == Directions.Horisontal)
					{
						art.transform.localEulerAngles = new Vector3(0, 180, 0);
					}
				}
				else
				{
					art.transform.localEulerAngles = Vector3.zero;
				}
			}
		}
		
		public enum Directions
		{
			Horisontal,
			/// <summary>
			/// Both names share one value, so they compare equal.
			/// </summary>
			Horizontal = Horisontal,
			Vertical
		}
		
		private void HandleChangedMovesCount()
		{
			if (!gameObject.activeSelf)
			{
				return;
			}
			
			print($"fr id {GetInstanceID()} : {lineDirection}");
			if (lineDirection == Directions.Horisontal)
			{
				ChangeLineDirection(Directions.Vertical);
			}
			else
			{
				ChangeLineDirection(Directions.Horisontal);
			}
			
			print($"to id {GetInstanceID()} : {lineDirection}");
		}
		
		protected override void LateUpdate()
		{
			base.LateUpdate();
			
			if (lineDirection != Directions.Horisontal)
			{
				return;
			}
			
			transform.rotation = Quaternion.Euler(0, 0, IsFlipped ? 180 : 0);
		}
		
		public void SetFlip(bool flip)
		{
			if (lineDirection != Directions.Horisontal)
			{
				return;
			}
			
			IsFlipped = flip;


			transform.localRotation = Quaternion.Euler(0, 0, flip ? 180 : 0);
		}

		private void CalculateBombDirection()
		{
			var values = Enum.GetValues(typeof(BombDirections));
			// Picks Front or Back with equal chance, creating a new System.Random on each call.
			_bombDir = (BombDirections) values.GetValue(new System.Random().Next(values.Length));
		}

		private void ChangeLineDirection(Directions dir)
		{
			lineDirection = dir;
			if (lineDirection == Directions.Horisontal)
			{
				transform.localRotation = Quaternion.Euler(0, 0, DirAngles[0]);
			}
			else
			{
				transform.localRotation = Quaternion.Euler(0, 0, DirAngles[1]);
			}
		}
	}
}
