// More one-line proxy targets (AutoFieldsControl, TreeLink, BookmarkSet): each is the cast, typeof,
// array creation, member access or call evident from its call sites.
namespace BaseLibNet2020
{
	internal sealed class TemplateInfo
	{
		internal static global::System.Reflection.Assembly SortBookmark() => global::System.Reflection.Assembly.GetExecutingAssembly();
	}
	internal sealed class PcitureInvoker
	{
		internal static global::System.Reflection.Assembly SortBookmark(string name) => global::System.Reflection.Assembly.ReflectionOnlyLoad(name);
	}
	internal sealed class PathStream
	{
		internal static string SortBookmark(global::System.ResolveEventArgs args) => args.Name;
	}
	internal sealed class ClientEditor
	{
		internal static global::System.IO.Stream SortBookmark(global::System.Reflection.Assembly assembly, string name) => assembly.GetManifestResourceStream(name);
	}
	internal sealed class ToolbarLoader
	{
		internal static string SortBookmark(object a, object b) => string.Concat(a, b);
	}
}
