/*
 * Declares a booster that uses BoosterBase behavior unchanged and adds no members.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Match3Engine
{
	public class BoosterHammer : BoosterBase
	{
	}
}
