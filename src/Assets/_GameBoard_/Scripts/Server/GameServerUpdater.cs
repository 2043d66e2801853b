/*
 * Each frame after StartUpdater, calls the target's CheckServer once Time.time passes its
 * NextCheckTime.
 */
using UnityEngine;

public class GameServerUpdater : MonoBehaviour
{
	GameServer _target;

	public void StartUpdater(GameServer target)
	{
		_target = target;
		enabled = true;
	}

	void Update()
	{
		if (Time.time > _target.NextCheckTime)
		{
			_target.CheckServer();
		}
	}
}
