/*
 * Turns a scene object, found by name, around one local axis in steps of DeltaDegree per frame
 * until it passes Degree. Clockwise makes the angle count up, otherwise it counts down. Start
 * launches the coroutine through InvokeHelper and finishes at once, so the cutscene goes on while
 * the object turns.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	public class ActionRotate : ActionBase
	{
		public string GameObjectToRotate;
		public string Coordinate;
		public int Degree;
		public bool Clockwise;
		public float DeltaDegree;

		public override void Start()
		{
			base.Start();
			Rotate();
			Finish();
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void Update()
		{
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
		}

		private void Rotate()
		{
			InvokeHelper.Invoke(Rotation());
		}

		private IEnumerator Rotation()
		{
			var toRotate = GameObject.Find(GameObjectToRotate);
			var startDegree = GetStartDegree(toRotate);
			// Rotation begins one second after Start.
			yield return new WaitForSeconds(1);

			if (Clockwise)
			{
				// WaitUntil runs this lambda once per frame. Example: start 0, DeltaDegree 10,
				// Degree 90 applies 0, 10, up to 90. The counter then reaches 100 and stops,
				// leaving the object at 90.
				yield return new WaitUntil(() =>
				{
					toRotate.transform.localEulerAngles = GetVector(toRotate, startDegree);
					startDegree += DeltaDegree;
					return startDegree > Degree;
				});
			}
			else
			{
				yield return new WaitUntil(() =>
				{
					toRotate.transform.localEulerAngles = GetVector(toRotate, startDegree);
					startDegree -= DeltaDegree;
					return startDegree < Degree;
				});
			}
		}

		/// <summary>
		/// This copies the current local angles and replaces only the chosen axis. Any Coordinate
		/// other than exactly "X", "Y" or "Z" gives Vector3.zero.
		/// </summary>
		private Vector3 GetVector(GameObject toRotate, float startDegree)
		{
			if (Coordinate == "X")
			{
				return new Vector3(startDegree, toRotate.transform.localEulerAngles.y, toRotate.transform.localEulerAngles.z);
			}
			else if (Coordinate == "Y")
			{
				return new Vector3(toRotate.transform.localEulerAngles.x, startDegree, toRotate.transform.localEulerAngles.z);
			}
			else if (Coordinate == "Z")
			{
				return new Vector3(toRotate.transform.localEulerAngles.x, toRotate.transform.localEulerAngles.y, startDegree);
			}
			else return Vector3.zero;
		}

		private float GetStartDegree(GameObject toRotate)
		{
			if (Coordinate == "X")
			{
				return toRotate.transform.localEulerAngles.x;
			}
			else if (Coordinate == "Y")
			{
				return toRotate.transform.localEulerAngles.y;
			}
			else if (Coordinate == "Z")
			{
				return toRotate.transform.localEulerAngles.z;
			}
			else return 0;
		}
	}
}
