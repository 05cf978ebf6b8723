/*
 * Initializes crash reporting on Awake, and CrashForMe throws an exception when called.
 */
using UnityEngine;
using System;
using UnityEngine.CrashLog;

public class ThrowMeAnException : MonoBehaviour {


	void Awake () {
		CrashReporting.Init("1", string.Empty, string.Empty);
	}
	public void CrashForMe () {
		throw new Exception("Button press exception");
	}
}
