/*
 * Checks that stringEncrypt round-trips ASCII and Chinese text, both with a given key and with its
 * built-in key. Fixed Base64 results pin the exact output, so any change to the cipher shows up as
 * a failure.
 */
using Xunit;

namespace dortaRio
{
    public class stringEncryptTests
    {
        [Fact]
        public void EncryptWithKey()
        {
            Assert.Equal("card 0001", stringEncrypt.Decrypt(stringEncrypt.Encrypt("card 0001", "key"), "key"));
            Assert.Equal("card 0001", stringEncrypt.Decrypt(stringEncrypt.Encrypt("card 0001", "longerkey"), "longerkey"));
            Assert.Equal("卡号 0001", stringEncrypt.Decrypt(stringEncrypt.Encrypt("卡号 0001", "key"), "key"));
            // only the key's first 8 bytes count; a short key is padded with zero bytes
            Assert.Equal(stringEncrypt.Encrypt("card 0001", "longerke"), stringEncrypt.Encrypt("card 0001", "longerkey"));
            // The 9-byte input becomes 16 encrypted bytes, which is 24 Base64 characters including
            // the two "=" padding signs.
            Assert.Equal("0wMFIopBwpVxPqbImVLEQA==", stringEncrypt.Encrypt("card 0001", "key"));
        }

        [Fact]
        public void EncryptWithBuiltInKey()
        {
            Assert.Equal("card 0001", stringEncrypt.Decrypt(stringEncrypt.Encrypt("card 0001")));
            Assert.Equal("卡号 0001", stringEncrypt.Decrypt(stringEncrypt.Encrypt("卡号 0001")));
            Assert.Equal("BLGfUap0BpS2rIkS6KeCXA==", stringEncrypt.Encrypt("card 0001"));
        }
    }
}
