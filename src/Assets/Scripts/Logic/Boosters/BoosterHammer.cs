using UnityEngine;
using UnityEngine.Events;
using MovementEffects;

namespace Match3Engine
{
	public class BoosterHammer : BoosterBase
	{
	}
}
