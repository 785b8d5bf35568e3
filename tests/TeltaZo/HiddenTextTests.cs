using System.Resources;
using TeltaZo;
using Xunit;

namespace Tests.TeltaZo
{
    public class HiddenTextTests
    {
        // LanguageClassCommon's hidden texts stay hidden: their literals are not decoded.
        [Fact]
        public void HiddenTextIsNotDecoded()
        {
            Assert.Throws<MissingManifestResourceException>(() => StringUti.DecodeBase64("WyAuLg=="));
        }
    }
}
