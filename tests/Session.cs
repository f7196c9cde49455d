// A game started as the README's start command starts it, in process, on a fresh GAME_DATA
// folder, with the scripts' static state as a new process has it.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Session : IDisposable
{
	readonly StringWriter output = new StringWriter();
	readonly string folder;
	public readonly Shell Shell;

	public Session()
	{
		folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("GAME_DATA", folder);
		ResetStatics(typeof(GlobalData).Assembly);
		Shell = new Shell(output);
	}

	// Runs the commands as typed lines and returns what they printed.
	public string Run(params string[] commands)
	{
		output.GetStringBuilder().Clear();
		foreach (string command in commands)
		{
			Shell.Execute(command);
		}
		return output.ToString();
	}

	static void ResetStatics(Assembly assembly)
	{
		foreach (Type type in assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition)
			{
				continue;
			}
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!field.IsLiteral && !field.IsInitOnly)
				{
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
				}
			}
			type.TypeInitializer?.Invoke(null, null);
		}
	}

	public void Dispose()
	{
		if (GlobalData.database != null)
		{
			GlobalData.database.Close();
		}
		try
		{
			Directory.Delete(folder, true);
		}
		catch (IOException)
		{
		}
	}
}
