// Stand-in for Unity's crash reporting service (UnityEngine.CrashLog): from Init on, each exception that is
// logged is kept and printed as a crash report, where the service would send it.
using System;
using System.Collections.Generic;

namespace UnityEngine.CrashLog {
	public static class CrashReporting {
		public static readonly List<string> reports = new List<string>();

		public static void Init(string cloudProjectId, string appVersion, string userId) {
			Application.logMessageReceived -= Report;
			Application.logMessageReceived += Report;
		}

		static void Report(string message, string stackTrace, LogType type) {
			if (type != LogType.Exception) return;
			reports.Add(message);
			Console.WriteLine("Crash report: " + message);
		}
	}
}
