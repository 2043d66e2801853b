/*
 * Empty virtual IGameUnit callbacks; subclasses override only those they need.
 */
using System;

public class BaseGameUnit : IGameUnit
{
	public virtual void OnGameReset()
	{ }

	public virtual void OnGameStart()
	{ }

	public virtual void OnLevelChanged(String levelName)
	{ }
}
