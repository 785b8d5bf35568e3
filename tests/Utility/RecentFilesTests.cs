using System;
using System.IO;
using System.Linq;
using UtilityLibrary;
using Xunit;

namespace Tests.Utility
{
    /// <summary>
    /// The recent files list as the main window keeps it: the menus and the open dialog take its
    /// last entry as the newest.
    /// </summary>
    public class RecentFilesTests
    {
        [Fact]
        public void RecentFilesKeepTheNewestLastAndDropTheRemovedOnes()
        {
            string path = Path.Combine(Path.GetTempPath(), "histra-lastfiles-" + Guid.NewGuid() + ".xml");
            var list = new XmlReaderUtility(path);
            for (int i = 0; i <= XmlReaderUtility.MaxLastFiles; i++)
                list.AddNewNodeInLastFiles(@"C:\m\" + i + ".hsr");
            list.AddNewNodeInLastFiles(@"C:\M\3.HSR");
            list.RemoveNodeInLastFiles(@"C:\m\5.hsr");

            Assert.Equal(new[] { 1, 2, 4, 6, 7, 8, 9, 10 }.Select(i => @"C:\m\" + i + ".hsr").Concat(new[] { @"C:\M\3.HSR" }), list.readAllLastFiles());
            File.Delete(path);
        }
    }
}
