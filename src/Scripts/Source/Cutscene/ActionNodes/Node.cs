/*
 * A ScriptableObject subclass that re-exposes name and hideFlags through new properties that
 * forward straight to the base values.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[System.Serializable]
	public class Node : ScriptableObject
	{
		public new string name
		{
			get { return base.name; }
			set { base.name = value; }
		}

		public new HideFlags hideFlags
		{
			get { return base.hideFlags; }
			set { base.hideFlags = value; }
		}
	}
}
