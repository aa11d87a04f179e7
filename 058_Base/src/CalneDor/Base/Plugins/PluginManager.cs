using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CalneDor.Base.Metadata;
using CalneDor.Base.Pictures;
using CalneDor.Core;

namespace CalneDor.Base.Plugins
{
	/// <summary>
	/// Provides a standard mechanism for finding and loading plugins.
	/// </summary>
	public static class PluginManager
	{
		/// <summary>
		/// Matches filenames of plugin assemblies.
		/// </summary>
		private const string PluginFilePattern = "CalneDor.Plugins.*";

		/// <summary>
		/// Matches any combination of characters.
		/// </summary>
		private const string Wildcard = "*";

		/// <summary>
		/// The extension of the files managed as plugins by a <see cref="PluginManager"/>.
		/// </summary>
		private const string PluginExtension = ".dll";

		private static readonly List<PluginEntry> loadedPlugins;
		private static readonly HashSet<Type> ignoredTypes;

		static PluginManager()
		{
			loadedPlugins = new List<PluginEntry>();
			ignoredTypes = new HashSet<Type>();

			// Runs once, on first use of the class, so plugins in the application folder are
			// registered before any other member runs. An exception here makes the type unusable.
			LoadPlugins(AppDomain.CurrentDomain.BaseDirectory, "CalneDor.Plugins.*");
		}

		/// <summary>
		/// Adds a plugin.
		/// </summary>
		/// <param name="plugin">The plugin.</param>
		/// <param name="path">The path to the .NET assembly that contains the <paramref name="plugin"/>. Specify "default" to reference the application's assembly.</param>
		/// <exception cref="ArgumentNullException">The <paramref name="plugin"/> is <b>null</b>.</exception>
		/// <exception cref="InvalidOperationException">
		/// The <paramref name="plugin"/> reports the type of <see cref="ImageCodec"/> but its dynamic type does not derive from <see cref="ImageCodec"/>.
		/// -or-
		/// The <paramref name="plugin"/> reports the type of <see cref="MetadataHandler"/> but its dynamic type does not derive from <see cref="MetadataHandler"/>.
		/// </exception>
		/// <exception cref="FileNotFoundException">The file represented by <paramref name="path"/> does not exist.</exception>
		public static void AddPlugin(IPlugin plugin, String path = "default")
		{
			Checks.CheckNotNull(plugin);
			// "default" stands for the application's own assembly and is not checked on disk; any
			// other path must name an existing file.
			Boolean pathIsDefault = path == "default";
			if (!pathIsDefault)
			{
				Checks.CheckFileExists(path);
			}
			// The entry is recorded before its type is verified, so a plugin that fails the checks
			// below stays listed by GetPlugins even though the exception is thrown.
			PluginEntry entry = new PluginEntry(plugin, path);
			loadedPlugins.Add(entry);

			if (entry.CodecKind == PluginType.ImageCodec)
			{
				ImageCodec codec = plugin as ImageCodec;
				if (codec == null)
				{
					throw new InvalidOperationException(String.Format("Plugin reports type of '{0}', but it does not derive from {1}.", plugin.GetType().FullName, typeof(ImageCodec).FullName));
				}
				ImageCodec.Register(codec);
			}

			if (entry.CodecKind == PluginType.MetadataHandler)
			{
				MetadataHandler handler = plugin as MetadataHandler;
				if (handler == null)
				{
					throw new InvalidOperationException(String.Format("Plugin reports type of '{0}', but it does not derive from {1}.", plugin.GetType().FullName, typeof(MetadataHandler).FullName));
				}
				MetadataHandler.Register(handler);
			}
		}

		/// <summary>
		/// Gets an enumerable collection of plugins of the specified type.
		/// </summary>
		/// <param name="type">The type of plugin to retrieve.</param>
		/// <returns>An enumerable collection of plugins found with the specified <paramref name="type"/>.</returns>
		public static IEnumerable<IPlugin> GetPlugins(PluginType type)
		{
			// Filtering is deferred: the result reflects plugins added after this call, and
			// enumerating it while a plugin is being added throws.
			IEnumerable<PluginEntry> plugins = loadedPlugins.Where(a => a.CodecKind == type);
			return plugins.Select(a => a.Plugin);
		}

		/// <summary>
		/// Gets a .NET assembly from the specified <paramref name="directory"/> and adds any of its plugins to this <see cref="PluginManager"/>.
		/// </summary>
		/// <param name="directory">Directory where the assembly containing the plugins resides.</param>
		/// <param name="filename">Name of the assembly to load. This can contain a wildcard character ('*') in which case <b>LoadPlugins</b> will search the specified <paramref name="directory"/> for the first match built for the processor architecture of the executing assembly.</param>
		/// <returns><b>true</b> if any plugins were loaded; otherwise, <b>false</b>.</returns>
		/// <exception cref="DirectoryNotFoundException">
		/// <paramref name="directory"/> does not exist.
		/// </exception>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="directory"/> or <paramref name="filename"/> is <b>null</b>.
		/// </exception>
		/// <exception cref="ArgumentException">
		/// The <paramref name="directory"/> or <paramref name="filename"/> is empty a string ("").
		/// -or-
		/// The (combined) path points to a directory rather than a file, or <paramref name="directory"/> contains one
		/// or more invalid characters as defined by <see cref="Path.GetInvalidPathChars"/> or <paramref name="filename"/>
		/// contains one or more invalid characters as defined by <see cref="Path.GetInvalidFileNameChars"/> (other than a wildcard character).
		/// </exception>
		/// <exception cref="FileNotFoundException">
		/// The combined path of <paramref name="directory"/> and <paramref name="filename"/> points to a file that does not exist.
		/// </exception>
		public static Boolean LoadPlugins(String directory, String filename)
		{
			Checks.CheckDirectoryExists(directory);
			Checks.CheckString(filename);
			Boolean globLoad = filename.Contains(Wildcard);

			// The wildcard is removed before validation so that it is not rejected as an invalid
			// filename character. Only the first '*' is removed, so a second one still fails the
			// check.
			Checks.CheckFilename(globLoad ? filename.Remove(filename.IndexOf(Wildcard), 1) : filename);

			String path;
			if (globLoad)
			{
				// The pattern gets ".dll" appended, so "CalneDor.Plugins.*" matches
				// "CalneDor.Plugins.X.dll". Every candidate's header is read, and a file that is
				// not a .NET assembly makes GetAssemblyName throw.
				String[] files = Directory.GetFiles(directory, filename + PluginExtension);
				ProcessorArchitecture type = Assembly.GetExecutingAssembly().GetName().ProcessorArchitecture;
				// Only the first file built for the same processor architecture as this assembly
				// is loaded; further matches are never loaded in this call. No match returns false
				// without loading anything.
				path = files.FirstOrDefault(a => AssemblyName.GetAssemblyName(a).ProcessorArchitecture == type);
				if (path == null)
				{
					return false;
				}
			}
			else
			{
				path = Path.Combine(directory, filename);
				Checks.CheckFileExists(path);
			}

			Assembly assembly = Assembly.LoadFile(path);
			String requiredInterfaceFullName = typeof(IPlugin).FullName;
			Boolean anyPluginsLoaded = false;

			// Only public concrete types are scanned; each must have a public parameterless
			// constructor or CreateInstance throws and stops loading the remaining types.
			Func<Type, Boolean> getPublicTypes = a => a.IsPublic && !a.IsAbstract;

			foreach (Type newPluginImplType in assembly.GetTypes().Where(getPublicTypes))
			{
				// The interface is looked up by full name, case-sensitively, so a type in the
				// assembly is accepted only if it implements IPlugin, directly or through a base
				// type.
				Type pluggableType = newPluginImplType.GetInterface(requiredInterfaceFullName, false);
				if (pluggableType == null || ignoredTypes.Contains(newPluginImplType))
				{
					continue;
				}

				AddPlugin((IPlugin)Activator.CreateInstance(newPluginImplType), path);
				anyPluginsLoaded = true;
			}

			return anyPluginsLoaded;
		}
	}
}
