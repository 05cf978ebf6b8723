using UnityEngine;

/// <summary>
/// A service the scene need not hold: Instance finds it, or else creates it on an object of its own,
/// which survives scene loads.
/// </summary>
public class PersistentLocalSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
				if (_instance == null)
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}
}
