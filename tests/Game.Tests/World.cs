using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public static class World
	{
		public static readonly string Root = FindRoot();

		static string SourceFile([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

		// The game's static fields as a new process has them, restored at each start.
		static List<KeyValuePair<FieldInfo, object>> sStatics;

		// A fresh engine pointed at the game's Resources and at a data folder (a new empty one when none is
		// given), and the game's static state as at a program start.
		public static string Start(string data = null)
		{
			RestoreStatics();
			if (data == null)
			{
				data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(data);
			}
			Host.Scenes.Setup(Path.Combine(Root, "src", "Assets", "Resources"), data);
			return data;
		}

		static void RestoreStatics()
		{
			if (sStatics == null)
			{
				sStatics = new List<KeyValuePair<FieldInfo, object>>();
				foreach (Type type in typeof(GameManager).Assembly.GetTypes())
				{
					if (type.ContainsGenericParameters)
						continue;
					RuntimeHelpers.RunClassConstructor(type.TypeHandle);
					foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly)
							sStatics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
				}
				return;
			}
			foreach (KeyValuePair<FieldInfo, object> s in sStatics)
				s.Key.SetValue(null, Copy(s.Value));
		}

		// Collections are copied, so what a test adds to one is gone at the next start.
		static object Copy(object value)
		{
			if (value is Array)
				return ((Array)value).Clone();
			if (value is ICollection && value.GetType().GetConstructor(Type.EmptyTypes) != null)
			{
				object copy = Activator.CreateInstance(value.GetType());
				MethodInfo add = value.GetType().GetMethod("Add", value.GetType().IsGenericType ? value.GetType().GetGenericArguments() : new Type[] { typeof(object) });
				if (add == null)
					return value;
				foreach (object item in (IEnumerable)value)
					add.Invoke(copy, item.GetType().IsGenericType && item.GetType().GetGenericTypeDefinition() == typeof(KeyValuePair<,>)
						? new object[] { item.GetType().GetProperty("Key").GetValue(item), item.GetType().GetProperty("Value").GetValue(item) }
						: new object[] { item });
				return copy;
			}
			return value;
		}

		static string FindRoot()
		{
			// this file is tests/Game.Tests/World.cs
			return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(SourceFile()), "..", ".."));
		}
	}
}
