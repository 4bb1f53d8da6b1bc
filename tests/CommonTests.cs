/*
 * Checks three helpers used by login and the PLC protocol: Mtd encryption round trip, Mtd MD5
 * hashing, and FunctionHelper's ASCII and hex conversions.
 */
using AutoScaleWeb.Common;
using MBDeviceService;
using Xunit;

namespace AutoScaleWeb.Tests
{
    /// <summary>
    /// The conversions that the login and the PLC protocol rest on.
    /// </summary>
    public class CommonTests
    {
        [Fact]
        public void ConnectionSettingEncryptedWithTheDbKeyDecryptsBack()
        {
            string setting = "Data Source={0};Initial Catalog=AutoScaleWeb;User ID=sa;Password=pw";
            string encrypted = Mtd.Encrypt("DECRYPT_KEY_PLACEHOLDER", setting);

            Assert.NotEqual(setting, encrypted);
            Assert.Equal(setting, Mtd.Decrypt("DECRYPT_KEY_PLACEHOLDER", encrypted));
            // Input that is not valid Base64 decrypts to an empty string instead of throwing.
            Assert.Equal(string.Empty, Mtd.Decrypt("DECRYPT_KEY_PLACEHOLDER", "not base64!"));
        }

        [Fact]
        public void PasswordHashIsLowerHexMd5OfGb2312Bytes()
        {
            Assert.Equal("e10adc3949ba59abbe56e057f20f883e", new Mtd().MD5("123456"));
            // The non-ASCII name fixes which text encoding the hash is computed over, not just the
            // hex format.
            Assert.Equal("8178134ede762c42e41a7b1695082e28", new Mtd().MD5("管理员"));
        }

        [Fact]
        public void AsciiHexConversionsRoundTripAndSwapBytesPerWord()
        {
            FunctionHelper helper = FunctionHelper.GetIns();
            byte[] bytes = helper.StringToASCIItoHexByte("WO-0012");

            // Each character becomes its ASCII code as two uppercase hex digits: W is 57, O is 4F,
            // hyphen is 2D.
            Assert.Equal("574F2D30303132", helper.byteToHexString(bytes, bytes.Length));
            Assert.Equal("WO-0012", helper.byteToHexToString(bytes, bytes.Length));
            // PLC words hold their two characters swapped: "AB12" is written as "BA" "21".
            Assert.Equal(new[] { "4241", "3231", "0000" }, helper.ConvertStringToASCII(new[] { "AB12" }, 4, 3));
        }
    }
}
