/*
 * These are hardware tests for UMFReader and need a reader at port 0 with a Mifare card on it.
 * Each test gets its handle from the field initializer. OpenSector finds the card, loads key A for
 * one sector and authenticates. The block, value and key tests call it first, because those
 * operations work only inside an authenticated sector.
 */
using System;
using System.Text;
using Xunit;

namespace dortaRio
{
    // One card serves every test here: each keeps to its own sector and leaves the card awake.
    public class UMFReaderTests
    {
        /// <summary>
        /// This is the key the sector tests expect the card to start with. After ChangesSectorKey
        /// has run once, sector 3 on that card no longer opens with it.
        /// </summary>
        static readonly byte[] factoryKey = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
        /// <summary>
        /// xUnit creates a new instance for each test, so every test opens its own handle. Only
        /// FindsMifareCard checks the handle and calls fw_exit.
        /// </summary>
        readonly int icdev = UMFReader.fw_init(0, 115200);

        void OpenSector(byte sector, byte[] key)
        {
            var snr = new ulong[1];
            // Mode 1 is the request that a halted card still answers, as the halt check below
            // shows, so a card left halted is still found.
            Assert.Equal(0, UMFReader.fw_card(icdev, 1, snr));
            Assert.Equal(0, UMFReader.fw_load_key(icdev, (byte)UMFReader.PASSWORD_A, sector, key));
            Assert.Equal(0, UMFReader.fw_authentication(icdev, (byte)UMFReader.PASSWORD_A, sector));
        }

        [Fact]
        public void FindsMifareCard()
        {
            Assert.True(icdev >= 0);
            Assert.Equal(0, UMFReader.fw_config_card(icdev, 0x41));
            var ver = new byte[32];
            Assert.Equal(0, UMFReader.fw_getver(icdev, ver));
            Assert.NotEqual(0, ver[0]);
            Assert.Equal(0, UMFReader.fw_beep(icdev, 10));

            var snr = new ulong[1];
            Assert.Equal(0, UMFReader.fw_card(icdev, 0, snr));
            var tag = new uint[1];
            var found = new ulong[1];
            var size = new byte[1];
            Assert.Equal(0, UMFReader.fw_request(icdev, 0, tag));
            Assert.Equal(0, UMFReader.fw_anticoll(icdev, 0, found));
            // A serial one off from the anticollision result must be refused, so the next line's
            // success cannot come from a select that ignores its serial.
            Assert.NotEqual(0, UMFReader.fw_select(icdev, (uint)found[0] + 1, size));
            Assert.Equal(0, UMFReader.fw_select(icdev, (uint)found[0], size));
            Assert.Equal(snr[0], found[0]);
            var hex = new byte[9];
            Assert.Equal(0, UMFReader.fw_card_hex(icdev, 0, hex));
            // fw_card_hex gives 8 ASCII hex digits plus a terminator. The expected text assumes a
            // little-endian host, where BitConverter puts the low byte first: serial 0x04A1B2C3
            // becomes "C3B2A104".
            Assert.Equal(BitConverter.ToString(BitConverter.GetBytes((uint)snr[0])).Replace("-", ""), Encoding.ASCII.GetString(hex, 0, 8));

            // a halted card answers only a request for all cards
            Assert.Equal(0, UMFReader.fw_halt(icdev));
            Assert.NotEqual(0, UMFReader.fw_request(icdev, 0, tag));
            Assert.Equal(0, UMFReader.fw_request(icdev, 1, tag));
            Assert.Equal(0, UMFReader.fw_reset(icdev, 10));
            Assert.Equal(0, UMFReader.fw_exit(icdev));
        }

        [Fact]
        public void ReadsAndWritesBlock()
        {
            OpenSector(1, factoryKey);

            var data = new byte[16];
            data[0] = 0x12;
            data[15] = 0xEF;
            var back = new byte[16];
            Assert.Equal(0, UMFReader.fw_write(icdev, 5, data));
            Assert.Equal(0, UMFReader.fw_read(icdev, 5, back));
            Assert.Equal(data, back);
            Assert.Equal(0, UMFReader.fw_write_hex(icdev, 6, "00112233445566778899AABBCCDDEEFF"));
            var hex = new StringBuilder(33);
            Assert.Equal(0, UMFReader.fw_read_hex(icdev, 6, hex));
            Assert.Equal("00112233445566778899AABBCCDDEEFF", hex.ToString());
            // Four hex digits are fewer than the 32 a block needs, so the write is refused.
            Assert.NotEqual(0, UMFReader.fw_write_hex(icdev, 6, "0011"));
            // Block 8 belongs to sector 2, which this test never authenticated.
            Assert.NotEqual(0, UMFReader.fw_read(icdev, 8, back));
            // Loading a key only stores it in the reader. The authentication that follows with
            // this key B is expected to fail.
            Assert.Equal(0, UMFReader.fw_load_key(icdev, (byte)UMFReader.PASSWORD_B, 1, new byte[6]));
            Assert.NotEqual(0, UMFReader.fw_authentication(icdev, (byte)UMFReader.PASSWORD_B, 1));
        }

        [Fact]
        public void KeepsPurseValue()
        {
            OpenSector(2, factoryKey);
            var value = new uint[1];
            // Block 8 becomes a value block: 100 + 20 - 5 = 115. fw_restore then loads that value
            // and fw_transfer stores it into block 9, so block 9 also reads 115.
            Assert.Equal(0, UMFReader.fw_initval(icdev, 8, 100));
            Assert.Equal(0, UMFReader.fw_increment(icdev, 8, 20));
            Assert.Equal(0, UMFReader.fw_decrement(icdev, 8, 5));
            Assert.Equal(0, UMFReader.fw_readval(icdev, 8, value));
            Assert.Equal(115u, value[0]);
            Assert.Equal(0, UMFReader.fw_restore(icdev, 8));
            Assert.Equal(0, UMFReader.fw_transfer(icdev, 9));
            Assert.Equal(0, UMFReader.fw_readval(icdev, 9, value));
            Assert.Equal(115u, value[0]);
            // Block 10 was never set up as a value block, so reading it as one fails.
            Assert.NotEqual(0, UMFReader.fw_readval(icdev, 10, value));
        }

        [Fact]
        public void ChangesSectorKey()
        {
            OpenSector(3, factoryKey);
            var newKey = new byte[] { 1, 2, 3, 4, 5, 6 };
            // This rewrites sector 3's trailer with newKey as key A. After that, the factory key
            // no longer authenticates, and only OpenSector with newKey opens the sector.
            Assert.Equal(0, UMFReader.fw_changeb3(icdev, 3, newKey, new byte[] { 0xFF, 0x07, 0x80, 0x69 }, 0, factoryKey));
            Assert.Equal(0, UMFReader.fw_load_key(icdev, (byte)UMFReader.PASSWORD_A, 3, factoryKey));
            Assert.NotEqual(0, UMFReader.fw_authentication(icdev, (byte)UMFReader.PASSWORD_A, 3));
            OpenSector(3, newKey);
        }

        [Fact]
        public void ReadsAndWritesUltralight()
        {
            var snr = new ulong[1];
            // Ultralight cards use their own request, anticollision and select calls. No key is
            // loaded before the page write.
            Assert.Equal(0, UMFReader.fw_request_ultralt(icdev, 0));
            Assert.Equal(0, UMFReader.fw_anticall_ultralt(icdev, snr));
            Assert.Equal(0, UMFReader.fw_select_ultralt(icdev, snr[0]));
            var page = new byte[] { 1, 2, 3, 4 };
            Assert.Equal(0, UMFReader.fw_write_ultralt(icdev, 4, page));
            var back = new byte[16];
            // A read returns 16 bytes starting at the page, so only the first four are compared
            // with the written page.
            Assert.Equal(0, UMFReader.fw_read_ultralt(icdev, 4, back));
            Assert.Equal(page, back[..4]);
        }

        [Fact]
        public void WritesHex()
        {
            var bytes = new byte[] { 0x01, 0xAB, 0xFF };
            var a = new byte[6];
            // Passing bytes[0] by ref hands over the start of the input, and 3 bytes become 6
            // uppercase ASCII hex characters.
            UMFReader.hex_a(ref bytes[0], a, 3);
            Assert.Equal("01ABFF", Encoding.ASCII.GetString(a));
        }
    }
}
