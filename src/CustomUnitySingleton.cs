using UnityEngine;

/// <summary>
/// A scene script of which one is active at a time. Instance is that active T, or null while none is.
/// </summary>
public class CustomUnitySingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T Instance { get { return FindObjectOfType<T>(); } }
}
