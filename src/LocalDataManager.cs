using System.Collections.Generic;

/// <summary>
/// The game's texts by key.
/// </summary>
public class LocalDataManager : PersistentLocalSingleton<LocalDataManager>
{
	private readonly Dictionary<string, string> texts = new Dictionary<string, string>
	{
		{ "TargetTime", "Target Time" }
	};

	/// <summary>
	/// A key without a text is shown as it is.
	/// </summary>
	public string localizedText(string key, bool upperCase)
	{
		string text;
		if (!texts.TryGetValue(key, out text))
			text = key;
		return upperCase ? text.ToUpper() : text;
	}
}
