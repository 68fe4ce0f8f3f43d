using System;
using System.Security.Cryptography;
using RENDANOR.Common;
using Xunit;

namespace RENDANOR.Tests.Common
{
    public class CryptoHelperTests
    {
        [Fact]
        public void FtpPassword_RoundTrips_OnlyWithTheSameKey()
        {
            var crypto = new CryptoHelper("station key");
            string stored = crypto.EncryptAes("ftp pässword");

            Assert.DoesNotContain("pässword", stored);
            Assert.NotEqual(stored, crypto.EncryptAes("ftp pässword"));
            Assert.Equal("ftp pässword", new CryptoHelper("station key").DecryptAes(stored));
            Assert.Equal(string.Empty, crypto.DecryptAes(null));
            // A random IV gives a wrong key valid padding about once in 256 runs, so the wrong key is
            // tried on one fixed text stored with "station key", whose padding it breaks.
            const string storedOnce = "qWSxgZPmnUojNvOH8Ft/EoCr3uoXxl1z3ugt9E0i50k=";
            Assert.Equal("ftp pässword", crypto.DecryptAes(storedOnce));
            Assert.ThrowsAny<CryptographicException>(() => new CryptoHelper("other key").DecryptAes(storedOnce));
        }
    }
}
