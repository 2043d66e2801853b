/*
 * Holds level analytics state. TotalTries adds the level logic's FailsCount to _returnLizardCount.
 */
using Match3Engine;
using UnityEngine;

public class Match3LevelAnalyticsCollector {

	private LevelLogic _levelLogic;
	private float _analyticsStartTime;

	private int _returnLizardCount;

	private int TotalTries {
		get { return _levelLogic.FailsCount + _returnLizardCount; }
	}
}
