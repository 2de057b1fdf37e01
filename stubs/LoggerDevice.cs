// Stand-in for the datalogger and its USB link (a device, not rebuilt here).
// It reads the logger's contents from a text file: the path in DATALOGGER_DEVICE, else device.txt
// beside the program. First line the unit (V or mA), then an optional line "alarm,LOW,HIGH",
// then one logged reading a line: "MM/dd/yyyy HH:mm:ss,VALUE".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace DT_171H
{
    public class LoggerDevice
    {
        public int DeviceType;
        public double alarmLow;
        public double alarmHigh;
        private List<string[]> records = new List<string[]>();
        private int nextReading = 0;

        public LoggerDevice()
        {
            string path = Environment.GetEnvironmentVariable("DATALOGGER_DEVICE");
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(Application.StartupPath, "device.txt");
            }
            string[] lines = File.ReadAllLines(path);
            DeviceType = lines[0].Trim() == "V" ? 1 : 2;
            for (int i = 1; i < lines.Length; i++)
            {
                string[] parts = lines[i].Split(',');
                if (parts[0].Trim() == "alarm")
                {
                    alarmLow = double.Parse(parts[1], CultureInfo.InvariantCulture);
                    alarmHigh = double.Parse(parts[2], CultureInfo.InvariantCulture);
                }
                else if (parts.Length == 2)
                {
                    records.Add(new string[] { (records.Count + 1).ToString(), parts[1].Trim(), parts[0].Trim() });
                }
            }
        }

        //the logged records, as {number, value, "MM/dd/yyyy HH:mm:ss"}
        public List<string[]> getRecords()
        {
            return records;
        }

        //one real-time frame, holding the file's readings in turn
        public byte[] getRealTimeFrame()
        {
            double value = double.Parse(records[nextReading][1], CultureInfo.InvariantCulture);
            nextReading = (nextReading + 1) % records.Count;
            short reading = (short)Math.Round(value * 100);
            byte[] frame = new byte[] { 0xAA, 0x55, 8, 0x01, (byte)DeviceType, (byte)(reading >> 8), (byte)reading, 0 };
            for (int i = 0; i < 7; i++)
            {
                frame[7] += frame[i];
            }
            return frame;
        }
    }
}
