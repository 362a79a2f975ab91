/*
 * The AES cipher is round-tripped for strings, bytes and streams, and its handling of empty input
 * and of a wrong password is covered. Decryption uses a second instance built from the same
 * password and salt, so those two values alone must be enough. The random filler must write
 * exactly the asked count, and a shuffle must keep every item.
 */
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using App.Registry;
using Xunit;

namespace OnlineInstaller.Tests
{
    public class CryptoAndRandomTests
    {
        [Fact]
        public void AesCipherRoundTripsStringsBytesAndStreams()
        {
            var cipher = new AesCipher("password", "salt-value");
            var encrypted = cipher.Encrypt("plain text");
            Assert.NotEqual("plain text", encrypted);
            Assert.Equal("plain text", new AesCipher("password", "salt-value").Decrypt(encrypted));

            var bytes = Enumerable.Range(0, 20).Select(i => (byte)i).ToArray();
            var encryptedBytes = cipher.Encrypt(bytes);
            // Twenty bytes come back as 32, two 16-byte AES blocks after padding, so nothing else
            // is stored beside the cipher text.
            Assert.Equal(32, encryptedBytes.Length);
            Assert.Equal(bytes, cipher.Decrypt(encryptedBytes));

            using (var encryptedStream = cipher.Encrypt(new MemoryStream(bytes)))
            {
                Assert.Equal(bytes, cipher.Decrypt(encryptedStream).ToArray());
            }
        }

        [Fact]
        public void AesCipherGivesNullForEmptyInputAndRejectsAnotherPassword()
        {
            var cipher = new AesCipher("password", "salt-value");
            // Empty input gives null, not an empty cipher text, and a null string decrypts to
            // null.
            Assert.Null(cipher.Encrypt(""));
            Assert.Null(cipher.Encrypt(new byte[0]));
            Assert.Null(cipher.Decrypt((string)null));

            var encrypted = cipher.Encrypt("plain text");
            // ThrowsAny accepts any CryptographicException subtype, since the exact one raised for
            // a wrong key is left open.
            Assert.ThrowsAny<CryptographicException>(() => new AesCipher("other", "salt-value").Decrypt(encrypted));
        }

        [Fact]
        public void FillBytesWritesExactlyTheAskedCount()
        {
            // Seven bytes are one whole word and a three-byte tail; a byte counts as written once
            // it has left zero in any round.
            var written = new bool[10];
            // Over twenty rounds, a written byte stays zero in all of them with a chance of about
            // one in 256 to the 20th.
            for (var round = 0; round < 20; round++)
            {
                var buffer = new byte[10];
                XorShiftRandom.FillBytes(buffer, 7);
                for (var i = 0; i < buffer.Length; i++)
                {
                    written[i] |= buffer[i] != 0;
                }
            }

            // The first seven bytes must have been written and the last three never touched.
            Assert.Equal(Enumerable.Repeat(true, 7).Concat(Enumerable.Repeat(false, 3)), written);
        }

        [Fact]
        public void ShuffleKeepsTheSameItems()
        {
            var items = Enumerable.Range(0, 50).ToList();
            // The shuffle works in place; sorting the result must give back 0 to 49, so no item is
            // lost or repeated.
            items.Shuffle();
            Assert.Equal(Enumerable.Range(0, 50), items.OrderBy(x => x));
        }
    }
}
