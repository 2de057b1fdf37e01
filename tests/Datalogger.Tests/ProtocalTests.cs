/*
 * Checks frame validation and reading conversion on hand-built eight-byte frames, each bad frame
 * differing from a good one in a single respect.
 */
using DT_171H.Protocal;
using Xunit;

namespace Datalogger.Tests
{
    public class ProtocalTests
    {
        [Fact]
        public void GoodFramesGiveTheirReading()
        {
            // The sum 0xAA+0x55+8+1+1+0x04+0xD2 is 479, which wraps to 0xDF.
            Assert.True(dt171protocal.hexStringIsCorrectRealData(new byte[] { 0xAA, 0x55, 8, 0x01, 1, 0x04, 0xD2, 0xDF }));
            // 0x04D2 is 1234, which gives 12.34.
            Assert.Equal(12.34, dt171protocal.getRealDataTemp(0x04, 0xD2), 6);
            Assert.Equal(-2.00, dt171protocal.getRealDataTemp(0xFF, 0x38), 6);
        }

        [Fact]
        public void BadFramesAreRefused()
        {
            Assert.False(dt171protocal.hexStringIsCorrectRealData(null));
            // The checksum matches this header, so only the wrong first byte refuses it.
            Assert.False(dt171protocal.hexStringIsCorrectRealData(new byte[] { 0xAB, 0x55, 8, 0x01, 1, 0x04, 0xD2, 0xE0 }));
            // The checksum is one short of 0xDF.
            Assert.False(dt171protocal.hexStringIsCorrectRealData(new byte[] { 0xAA, 0x55, 8, 0x01, 1, 0x04, 0xD2, 0xDE }));
            // Seven bytes, refused on length alone.
            Assert.False(dt171protocal.hexStringIsCorrectRealData(new byte[] { 0xAA, 0x55, 8, 0x01, 1, 0x04, 0xD2 }));
        }
    }
}
