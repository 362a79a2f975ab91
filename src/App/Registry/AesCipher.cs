/*
 * Derives an AES key and IV once, in the constructor, from a password, a salt and an iteration
 * count. It then encrypts and decrypts byte arrays, UTF-8 strings carried as Base64, and the
 * unread rest of a stream. The string and stream overloads turn their input into bytes and call
 * the byte-array Encrypt or Decrypt. Those run the data through a CryptoStream into a memory
 * buffer. Because the key and IV are fixed per instance, decrypting needs an instance built from
 * the same password, salt and iteration count.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace App.Registry
{
    public class AesCipher
    {
        /// <summary>
        /// Used when the caller gives no count; a different count derives a different key and IV.
        /// </summary>
        private const int _DEF_ITERATION_COUNT = 1000;
        private readonly Rfc2898DeriveBytes _rfc2898DeriveBytes = null;
        private readonly AesManaged _aesManaged = null;

        public AesCipher(string password, string salt, int iterationCount = _DEF_ITERATION_COUNT)
        {
            // Rfc2898DeriveBytes implements PBKDF2; the salt string is turned into bytes as UTF-8.
            _rfc2898DeriveBytes = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes(salt), iterationCount);

            _aesManaged = new AesManaged();
            // Key and IV come from one derivation stream in order: the first 32 bytes make a
            // 256-bit key and the next 16 a 128-bit IV, so reordering these two lines changes both
            // values.
            _aesManaged.Key = _rfc2898DeriveBytes.GetBytes(32);
            _aesManaged.IV = _rfc2898DeriveBytes.GetBytes(16);
        }

        /// <summary>
        /// When the instance is collected, Clear is called on the AES object.
        /// </summary>
        ~AesCipher()
        {
            if (_aesManaged != null)
                _aesManaged.Clear();
        }

        public byte[] Encrypt (byte[] data)
        {
            if (data == null)
                return null;
            // Empty input returns null rather than an empty ciphertext, so callers must handle
            // null.
            if (data.Length == 0)
                return null;

            ICryptoTransform cryptoTransform = _aesManaged.CreateEncryptor();
            using (MemoryStream memoryStream = new MemoryStream())
            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
            {
                cryptoStream.Write(data, 0, data.Length);
                // FlushFinalBlock writes the padded last block; with the default PKCS7 padding a
                // 20-byte input becomes 32 bytes of output.
                cryptoStream.FlushFinalBlock();

                return memoryStream.ToArray();
            }
        }

        public string Encrypt(string fullText)
        {
            if (string.IsNullOrEmpty(fullText))
                return null;

            byte[] encrypted = Encrypt(Encoding.UTF8.GetBytes(fullText));
            // Encrypt(byte[]) cannot return null here, because a non-empty string always gives at
            // least one UTF-8 byte.
            return Convert.ToBase64String(encrypted);
        }

        public MemoryStream Encrypt(Stream inputStream)
        {
            // Only bytes from the current Position to the end are read, and reading Length needs a
            // seekable stream.
            int length = (int)(inputStream.Length - inputStream.Position);
            byte[] plaintBytes = new byte[length];
            // Read may return fewer bytes than asked, so it is called until the end is reached.
            for (int read = 0, count; read < length && (count = inputStream.Read(plaintBytes, read, length - read)) > 0; read += count) { }

            // An empty input stream makes Encrypt return null, and that becomes an empty stream;
            // Position is set to 0 so the caller can read at once.
            return new MemoryStream(Encrypt(plaintBytes) ?? new byte[0]) {Position = 0L};
        }

        public byte[] Decrypt(byte[] data)
        {
            if (data == null)
                return null;
            if (data.Length == 0)
                return null;

            ICryptoTransform cryptoTransform = _aesManaged.CreateDecryptor();
            using (MemoryStream memoryStream = new MemoryStream())
            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, cryptoTransform, CryptoStreamMode.Write))
            {
                cryptoStream.Write(data, 0, data.Length);
                // Removing the padding happens here, so a wrong key or damaged data usually fails
                // at this call with a CryptographicException.
                cryptoStream.FlushFinalBlock();

                return memoryStream.ToArray();
            }
        }

        public string Decrypt(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;

            // Convert.FromBase64String throws a FormatException when the text is not valid Base64.
            byte[] plainBytes = Decrypt(Convert.FromBase64String(text));
            return Encoding.UTF8.GetString(plainBytes, 0, plainBytes.Length);
        }

        public MemoryStream Decrypt(Stream inputStream)
        {
            int length = (int)(inputStream.Length - inputStream.Position);
            byte[] plaintBytes = new byte[length];
            // Read may return fewer bytes than asked, so it is called until the end is reached.
            for (int read = 0, count; read < length && (count = inputStream.Read(plaintBytes, read, length - read)) > 0; read += count) { }

            // As with encryption, an empty input gives an empty stream that is positioned at its
            // start.
            return new MemoryStream(Decrypt(plaintBytes) ?? new byte[0]) {Position = 0L};
        }
    }
}
