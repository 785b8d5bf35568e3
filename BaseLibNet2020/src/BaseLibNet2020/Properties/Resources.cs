using System.Drawing;

// The images of BaseLibNet2020 (absent from the repo): blank 16x16 placeholders embedded beside
// this file.
namespace BaseLibNet2020.Properties
{
	internal static class Resources
	{
		static Bitmap Load(string name)
		{
			using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("BaseLibNet2020.Properties." + name + ".png"))
			using (var image = new Bitmap(stream))
				return new Bitmap(image);
		}

		internal static Bitmap CfgNoProcessOpen_16_16 { get { return Load(nameof(CfgNoProcessOpen_16_16)); } }
		internal static Bitmap CfgProcessOpen_16_16 { get { return Load(nameof(CfgProcessOpen_16_16)); } }
	}
}
