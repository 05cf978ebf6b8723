using UnityEngine;
using System;
using System.IO;

/// <summary>
/// Keeps the saved progress: read from a file under Application.persistentDataPath at Awake, written
/// back at OnApplicationQuit.
/// </summary>
public class BaseDataManager : MonoBehaviour
{
	protected static BaseDataManager _instance;
	public PersistentObjectBaseData persistentObject;

	private string savePath { get { return Path.Combine(Application.persistentDataPath, "persistentObject.json"); } }

	void Awake()
	{
		_instance = this;
		// The saved class is the one that the subclass's persistentObject property names.
		Type type = GetType().GetProperty("persistentObject").PropertyType;
		persistentObject = (PersistentObjectBaseData)(File.Exists(savePath) ? JsonUtility.FromJson(File.ReadAllText(savePath), type) : Activator.CreateInstance(type));
	}

	void OnApplicationQuit()
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(savePath, JsonUtility.ToJson(persistentObject));
	}
}
