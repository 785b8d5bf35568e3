using System;
using System.IO;
using LanguageManager;
using ResourcesManager;
using Xunit;

namespace Tests.ModelIO
{
    public class ResourcesTests
    {
        [Fact]
        public void MessagesFollowTheLanguage()
        {
            string dir = Path.Combine(Path.GetTempPath(), "HistraXml_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The file name is the dictionary name GetMsg is given, and each Dictionary element
            // holds one language.
            File.WriteAllText(Path.Combine(dir, "WindowsHistra$MainWindow.xml"), "<Root>"
                + "<Dictionary Language=\"it\"><MainWindow><Messages><Msg0089><Text>Caratteri: </Text></Msg0089></Messages></MainWindow></Dictionary>"
                + "<Dictionary Language=\"en\"><MainWindow><Messages><Msg0089><Text>Characters: </Text></Msg0089></Messages></MainWindow></Dictionary></Root>");
            // XmlPath is static. The finally block restores the XML folder beside the binaries and
            // the English language.
            Language.XmlPath = dir;
            try
            {
                Language.SetLanguage("it");
                Assert.Equal("Caratteri: ", Language.GetMsg("WindowsHistra$MainWindow", "Msg0089", "Text", "Messages"));
                // "Caratteri: " is 11 characters, counting the colon and the trailing space.
                Assert.Equal(11, Language.ReadAllChars());
                Language.SetLanguage("en");
                Assert.Equal("Characters: ", Language.GetMsg("WindowsHistra$MainWindow", "Msg0089", "Text", "Messages"));
                // A key missing from the dictionary comes back as the key itself.
                Assert.Equal("Msg0090", Language.GetMsg("WindowsHistra$MainWindow", "Msg0090", "Text", "Messages"));
                // No dictionary file for Objects$Quad exists in this folder, so the lookup returns
                // null.
                Assert.Null(Language.GetFromDictionary("Objects$Quad", "Key", "DisplayName", "Attributes", true));
            }
            finally
            {
                Language.XmlPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML");
                Language.SetLanguage("en");
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void IconsAreReadFromTheStyleAssembly()
        {
            using (System.Drawing.Icon icon = ImageHelper.doGetIcon("WpfStyle", "Images/histra.ico"))
                Assert.Equal(16, icon.Width);
            // A resource absent from the assembly throws rather than returning null.
            Assert.Throws<FileNotFoundException>(() => ImageHelper.doGetDrawingImage("WpfStyle", "Images/none.png"));
        }
    }
}
