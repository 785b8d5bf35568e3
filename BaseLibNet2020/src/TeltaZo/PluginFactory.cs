using System.Resources;

namespace TeltaZo
{
	/// <summary>
	/// Constants of DataInterface whose strings sit in an embedded resource absent from the repo
	/// (hidden strings): each member reads its resource by name, no value is known or supplied, so
	/// every read throws MissingManifestResourceException.
	/// </summary>
	internal static class PluginFactory
	{
		static readonly ResourceManager rm = new ResourceManager(typeof(PluginFactory));
		internal static string TxtDataType => rm.GetString(nameof(TxtDataType));
		internal static string MinutesName => rm.GetString(nameof(MinutesName));
	}
}
