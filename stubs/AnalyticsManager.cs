// Stand-in for the analytics service: each event is written to the log instead of sent.
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager : PersistentLocalSingleton<AnalyticsManager> {
	public void SendEventHit(string eventName, Dictionary<string, object> data) { Debug.Log("Analytics " + eventName); }
	public void levelEvent(string eventName, int value) { Debug.Log("Analytics " + eventName + " " + value); }
}
