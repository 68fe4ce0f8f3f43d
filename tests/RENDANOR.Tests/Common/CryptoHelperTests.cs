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
            Assert.ThrowsAny<CryptographicException>(() => new CryptoHelper("other key").DecryptAes(stored));
        }
    }
}
