/*
 * Checks the fixed eight-byte real-time frame and turns its two reading bytes into a signed value
 * scaled down by 100.
 */
namespace DT_171H.Protocal
{
    public class dt171protocal
    {
        //real-time frame: AA 55, length 8, 0x01, unit (1 V, 2 mA), reading*100 (signed, high byte first), checksum
        public static bool hexStringIsCorrectRealData(byte[] data)
        {
            // The length is checked first, so the index reads below stay in range.
            if (data == null || data.Length != 8)
            {
                return false;
            }
            if (data[0] != 0xAA || data[1] != 0x55 || data[2] != 8 || data[3] != 0x01 || (data[4] != 1 && data[4] != 2))
            {
                return false;
            }
            // A byte sum wraps modulo 256, so only the low eight bits of the total are compared.
            byte sum = 0;
            for (int i = 0; i < 7; i++)
            {
                sum += data[i];
            }
            return sum == data[7];
        }

        public static double getRealDataTemp(byte high, byte low)
        {
            // The short cast makes 0xFF38 read as -200, which gives -2.00.
            return (short)((high << 8) | low) / 100.0;
        }
    }
}
