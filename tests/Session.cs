// A game started as the README's start command starts it, in process, on a fresh GAME_DATA
// folder, with the scripts' static state as a new process has it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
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

	// The scripts' static fields as their type initializers left them, taken once before any game
	// code runs, and given back (with fresh copies of arrays and collections) to every session.
	static Dictionary<FieldInfo, object> initial;

	static void ResetStatics(Assembly assembly)
	{
		if (initial == null)
		{
			initial = new Dictionary<FieldInfo, object>();
			foreach (Type type in assembly.GetTypes())
			{
				if (type.IsGenericTypeDefinition)
				{
					continue;
				}
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
				foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsLiteral && !field.IsInitOnly)
					{
						initial[field] = Copy(field.GetValue(null));
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> entry in initial)
		{
			entry.Key.SetValue(null, Copy(entry.Value));
		}
	}

	static object Copy(object value)
	{
		if (value is Array array)
		{
			return array.Clone();
		}
		if (value is ICollection)
		{
			return Activator.CreateInstance(value.GetType(), value);
		}
		if (value == null || value is string || value.GetType().IsValueType || value is Delegate || value is UnityEngine.Object)
		{
			return value;
		}
		return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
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
