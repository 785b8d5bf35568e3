using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using EventLoggerAndDebug;

namespace HiStrA.Plugins
{
    /// <summary>A plugin: a command of the Plugins menu, with settings it saves when the program closes.</summary>
    public interface IPlugin
    {
        string Name { get; }
        void Run();
        void Save();
    }

    /// <summary>
    /// The plugins found in the assemblies of the Plugins folder beside the program: each public
    /// class implementing IPlugin becomes an item of the Plugins menu.
    /// </summary>
    public static class Manager
    {
        public static string PluginsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Plugins");
        static List<IPlugin> plugins;

        /// <summary>The plugins, loaded on first use; an assembly that cannot be loaded is logged and skipped.</summary>
        public static List<IPlugin> GetPlugins()
        {
            if (plugins != null)
                return plugins;
            plugins = new List<IPlugin>();
            if (!Directory.Exists(PluginsPath))
                return plugins;
            foreach (string file in Directory.GetFiles(PluginsPath, "*.dll"))
            {
                try
                {
                    plugins.AddRange(Assembly.LoadFrom(file).GetExportedTypes()
                        .Where(t => typeof(IPlugin).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                        .Select(t => (IPlugin)Activator.CreateInstance(t)));
                }
                catch (Exception ex) when (ex is BadImageFormatException || ex is FileLoadException || ex is ReflectionTypeLoadException || ex is TargetInvocationException)
                {
                    Logger.Log(ex, "Plugin not loaded: " + file, DebugLevel.Warning);
                }
            }
            return plugins;
        }

        /// <summary>Adds an item for each plugin to the menu.</summary>
        public static void SetPluginMenu(MenuItem menu)
        {
            foreach (IPlugin p in GetPlugins())
            {
                var item = new MenuItem { Header = p.Name };
                item.Click += (s, e) => p.Run();
                menu.Items.Add(item);
            }
        }

        /// <summary>Has the loaded plugins save their settings.</summary>
        public static void Save()
        {
            if (plugins != null)
                foreach (IPlugin p in plugins)
                    p.Save();
        }
    }
}
