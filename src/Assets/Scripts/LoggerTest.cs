/*
 * A test component that builds a Logger over a CustomLogHandler on Start and logs a start message.
 * A coroutine then logs "Tick" under the same tag every second with no end condition.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts {
	public class LoggerTest : MonoBehaviour {
		private static string kTAG = "TestTag";

		private Logger myLogger;

		// Use this for initialization
		void Start () {
			myLogger = new Logger(new CustomLogHandler());
			myLogger.Log(kTAG, "Test Start");
			StartCoroutine(LogTest());
		}

		private IEnumerator LogTest() {
			while (true) {
				yield return new WaitForSeconds(1);
				myLogger.Log(kTAG, "Tick");
			}
		}

	}
}
