using System.Resources;
using Xunit;

namespace Tests.WindowsRun
{
    public class CrypterTests
    {
        // The key of the licence config files and server answers is not in the repo: no licence
        // file can be made for the offline path, and none is read.
        [Fact]
        public void LicenceFilesAreNeitherEncryptedNorDecryptedWithoutTheKey()
        {
            Assert.Throws<MissingManifestResourceException>(() => Crypter.SecurityUtil.Encrypt("{\"name\":\"HiStrA Arches and Vaults\"}"));
            Assert.Throws<MissingManifestResourceException>(() => Crypter.SecurityUtil.Decrypt("AAAAAAAAAAAAAAAAAAAAAA=="));
        }
    }
}
