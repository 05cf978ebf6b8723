// The host's start: loads the scene, opens the mission DataManager picks, then reads typed commands and
// prints the screen after each.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		Application.logMessageReceived += (message, stackTrace, type) => Console.WriteLine(type + ": " + message);
		Start();
		Console.WriteLine(Screen());
		for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
		{
			Execute(line);
			Console.WriteLine(Screen());
		}
		Host.Quit();
	}

	public static void Start()
	{
		Scene.Load();
		DataManager.Instance.setLastLevel();
		UserInterface.Instance.changeScreen(ScreenName.Game, null, null);
		Host.Frame(0.02f);
	}

	/// <summary>
	/// The text of each active Text.
	/// </summary>
	public static string Screen()
	{
		return "== screen ==\n" + string.Join("\n", GameObject.ActiveComponents().OfType<Text>().Select(t => "[" + t.name + "] " + t.text));
	}

	/// <summary>
	/// wait SECONDS, key NAME, touch N, or Type.method args: a press on the active component of that type.
	/// </summary>
	public static void Execute(string line)
	{
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1] : "";
		Host.Run(() =>
		{
			if (words[0] == "wait")
				for (int i = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / 0.02f); i > 0; i--)
					Host.Frame(0.02f);
			else if (words[0] == "key")
				Host.Press(Enum.Parse<KeyCode>(rest));
			else if (words[0] == "touch")
				Input.touchCount = int.Parse(rest);
			else if (words[0] != "")
				Press(words[0].Split('.'), rest);
		});
	}

	static void Press(string[] name, string rest)
	{
		Type type = typeof(Program).Assembly.GetTypes().First(t => t.Name == name[0]);
		MethodInfo method = type.GetMethods().First(m => m.Name == name[1]);
		ParameterInfo[] parameters = method.GetParameters();
		// The last parameter takes the rest of the line.
		string[] args = rest.Split(' ', Math.Max(parameters.Length, 1), StringSplitOptions.RemoveEmptyEntries);
		object target = method.IsStatic ? null : GameObject.ActiveComponents().First(c => type.IsInstanceOfType(c));
		method.Invoke(target, parameters.Select((p, i) => Parse(i < args.Length ? args[i] : null, p.ParameterType)).ToArray());
	}

	static object Parse(string word, Type type)
	{
		if (word == null)
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		if (type.IsEnum)
			return Enum.Parse(type, word);
		if (type == typeof(GameObject))
			return GameObject.all.First(g => g.name == word);
		if (type == typeof(object))
			return word;
		return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
	}
}
