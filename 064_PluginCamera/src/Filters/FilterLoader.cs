/*
 * Finds frame filter classes by reflection and records each as a FilterDefinition. LoadFilters
 * empties the list and scans this plugin's own assembly, which GetAssembly looks up among loaded
 * assemblies by full name, then by simple name, before trying Assembly.Load. Concrete classes
 * implementing IFrameFilter, except FrameFilter itself, are added.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DataHubPlugin;
using System.Windows;
using Plugin_Camera.Configuration;

namespace Plugin_Camera.Filters
{
	using System;

	public class FilterLoader
	{
		public List<FilterDefinition> Filters;

		public FilterLoader()
		{
			Filters = new List<FilterDefinition>();
		}

		private Assembly GetAssembly(string name)
		{
			// Each step returns null on failure, so ?? falls through to the next one.
			return FindAssemblyByFullName(name) ?? FindAssemblyByName(name) ?? LoadAssembly(name);
		}

		private Assembly FindAssemblyByFullName(string name)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.FullName == name)
					return assembly;
			}

			return null;
		}

		private Assembly FindAssemblyByName(string name)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (assembly.GetName().Name == name)
					return assembly;
			}

			return null;
		}

		private Assembly LoadAssembly(string name)
		{
			try
			{
				return Assembly.Load(name);
			}
			catch (Exception)
			{
				// A failed load gives null, and AddFilters then adds nothing.
				return null;
			}
		}

		private void AddFilters(string name)
		{
			Assembly assembly = GetAssembly(name);

			if (assembly == null)
				return;

			Type[] types;
			try
			{
				types = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				// Where some of the assembly's types cannot load (WPF is missing under Mono), the
				// others are still scanned.
				types = Array.FindAll(e.Types, Loads);
			}

			foreach (Type type in types)
			{
				// FrameFilter is concrete and implements IFrameFilter, so it is excluded by name;
				// only its subclasses become definitions.
				if (type.IsClass && !type.IsAbstract && type != typeof(FrameFilter) && typeof(IFrameFilter).IsAssignableFrom(type))
				{
					FilterDefinition definition = new FilterDefinition();
					definition.Filename = assembly.Location;
					definition.Assembly = assembly;
					definition.ClassName = type.FullName;
					Filters.Add(definition);
				}
			}
		}

		/// <summary>
		/// True when the type loads together with the types it derives from.
		/// </summary>
		private static bool Loads(Type type)
		{
			if (type == null)
				return false;
			try
			{
				// The result is unused; the call is made only so that a type whose base chain
				// cannot resolve throws here.
				typeof(IFrameFilter).IsAssignableFrom(type);
				return true;
			}
			catch (TypeLoadException)
			{
				return false;
			}
		}

		public void LoadFilters()
		{
			// Clearing first keeps repeated calls from duplicating definitions.
			Filters.Clear();
			AddFilters(typeof(FilterLoader).Assembly.FullName);
		}
	}
}
