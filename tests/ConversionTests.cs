/*
 * Pins the byte and string conversions in Utils. Two input bytes to CompressedBytesToBytes give
 * four bytes. CompressedStringToBytes and CompressedStringFromBytes round-trip Latin and Hebrew
 * text. GetStringFromBase64 decodes, optionally cutting a start and length.
 */
using System;
using Xunit;

namespace Utils.Tests
{
    public class ConversionTests
    {
        [Fact]
        public void Conversions()
        {
            Assert.Equal(new byte[] { 58, 59, 48, 49 }, Utils.CompressedBytesToBytes(new byte[] { 0xAB, 0x01 }));

            byte[] bytes = Utils.CompressedStringToBytes("AB");
            // The stored form of "AB" puts a zero byte between the letters, and reading it back
            // drops it.
            Assert.Equal(new byte[] { 65, 0, 66 }, bytes);
            Assert.Equal(new byte[] { 65, 66 }, Utils.CompressedStringFromBytes(bytes));
            Assert.Equal(new byte[] { 0xD0, 0xE9 }, Utils.CompressedStringFromBytes(Utils.CompressedStringToBytes("\u05D0\u05E9")));

            Assert.Equal("Hello", Utils.GetStringFromBase64("SGVsbG8="));
            Assert.Equal("el", Utils.GetStringFromBase64("SGVsbG8=", 1, 2));
            Assert.Equal("ello", Utils.GetStringFromBase64("SGVsbG8=", 1));
            // Start 1 plus length 5 runs past the five decoded letters, and the result is ""
            // rather than an exception; invalid base64 also gives "".
            Assert.Equal("", Utils.GetStringFromBase64("SGVsbG8=", 1, 5));
            Assert.Equal("", Utils.GetStringFromBase64("not base64!"));
        }
    }
}
