/*
 * Adds no members and behaves exactly as the inherited LevelMiniLogic.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Match3Engine
{
	public class JuiceMiniLogic : LevelMiniLogic
	{
	}
}
