/*
 * Routes log calls to Unity's Debug by type: warnings and plain logs keep their level, and
 * everything else logs as an error.
 */
using System;
using UnityEngine;

namespace Assets.Scripts {
	public class CustomLogHandler : ILogHandler {
		/// <summary>
		/// The context object is not passed on.
		/// </summary>
		public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args) {
			switch (logType) {
				case LogType.Warning:
					Debug.LogWarningFormat(format, args);
					break;
				case LogType.Log:
					Debug.LogFormat(format, args);
					break;
				default:
					Debug.LogErrorFormat(format, args);
					break;
			}
		}

		public void LogException(Exception exception, UnityEngine.Object context) {
			Debug.LogException(exception);
		}
	}
}
