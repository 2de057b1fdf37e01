/*
 * Drives the whole program through its toolbar, with real forms on the test thread and the message
 * loop pumped by hand. Each test points the device at a temporary text file. A timer answers modal
 * dialogs with Yes and logs their type names, and the assertions read the grids, charts, CSV file
 * and that dialog log. Tests run one at a time because they share the device environment variable,
 * Settings.Default, the RecordData folder and the ClassSerialize singleton.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using DT_170C.Properties;
using DT_171H;
using DT_171H.Chart;
using DT_171H.data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Datalogger.Tests
{
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "datalogger-test-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> dialogs = new List<string>();
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread whenever messages are pumped, including
        /// inside a modal dialog's own loop, so it can answer a dialog opened by a synchronous
        /// click.
        /// </summary>
        private readonly Timer answerer = new Timer { Interval = 100 };

        public MainFormTests()
        {
            Directory.CreateDirectory(dir);
            //modal dialogs of the program are answered here, as a user would
            answerer.Tick += (s, e) =>
            {
                // The list is copied first because closing a form changes OpenForms during the
                // loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // The progress dialog is neither answered nor logged, so the dialog log holds
                    // only message dialogs.
                    if (form.Modal && !(form is downProcessForm))
                    {
                        dialogs.Add(form.GetType().Name);
                        // Setting DialogResult on a modal form closes it and returns Yes to
                        // ShowDialog.
                        form.DialogResult = DialogResult.Yes;
                    }
                }
            };
            answerer.Start();
        }

        public void Dispose()
        {
            answerer.Dispose();
            // Cleared so that a later test which never calls WriteDevice does not point at this
            // folder after it is deleted.
            Environment.SetEnvironmentVariable("DATALOGGER_DEVICE", null);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Must be called before real time or download is clicked, because the device reads its
        /// file when it is constructed.
        /// </summary>
        private void WriteDevice(params string[] lines)
        {
            string path = Path.Combine(dir, "device.txt");
            File.WriteAllLines(path, lines);
            Environment.SetEnvironmentVariable("DATALOGGER_DEVICE", path);
        }

        private static MainForm Start(params string[] args)
        {
            MainForm main = new MainForm(args);
            main.Show();
            // Pumps for a fixed 300 ms so queued events such as Shown, and so opening a file given
            // as an argument, are handled before the test continues.
            Pump(() => false, 300);
            return main;
        }

        private static void Pump(Func<bool> done, int milliseconds = 5000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Returns quietly on timeout, so a condition that is never met surfaces as a failed
            // assertion afterwards.
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        private static UserControl_Chart Chart(RealTimeForm form, string name)
        {
            // Searches nested controls; if nothing matches, the index throws, which fails the
            // test.
            return (UserControl_Chart)form.Controls.Find(name, true)[0];
        }

        private static ZedGraph.CurveItem Curve(RealTimeForm form, string name)
        {
            // Always reads from the second chart, which the download tests use; the alarm test
            // relies on this giving null when no curve has the label.
            return Chart(form, "userControl_Chart2").zedGraphControl_chart.GraphPane.CurveList[name];
        }

        [Fact]
        public void RealTimeShowsTheDeviceReadingsInGridChartAndCsv()
        {
            // Three readings with a 1000 ms timer give two rows in about two seconds, well inside
            // the five-second wait.
            WriteDevice("mA", "12/13/2026 10:00:00,4.00", "12/13/2026 10:00:01,12.50", "12/13/2026 10:00:02,20.00");
            string csv = Path.Combine(Application.StartupPath, "RecordData", "Sample_Rate.csv");
            Directory.CreateDirectory(Path.GetDirectoryName(csv));
            // Deleted so that the first CSV lines come from this run.
            File.Delete(csv);
            using (MainForm main = Start())
            {
                RealTimeForm form = main.realTimeForm;
                main.toolStripButton_realtime.PerformClick();
                Pump(() => form.dataGridView1.Rows.Count >= 2);
                // The second click unchecks the button and stops the timer before the checks, so
                // no row is added during them.
                main.toolStripButton_realtime.PerformClick();

                Assert.Equal("mA", form.dataGridView1.Columns[1].HeaderText);
                Assert.Equal("4.00", form.dataGridView1.Rows[0].Cells[1].Value);
                Assert.Equal("12.50", form.dataGridView1.Rows[1].Cells[1].Value);
                string[] lines = File.ReadAllLines(csv);
                // Lines start with the row number and value; what follows is not checked.
                Assert.StartsWith("1,4.00,", lines[0]);
                Assert.StartsWith("2,12.50,", lines[1]);
                Assert.True(Chart(form, "userControl_Chart1").zedGraphControl_chart.GraphPane.CurveList["DataPoint"].Points.Count >= 2);
            }
        }

        [Fact]
        public void RealTimeAddsNoRowPastRealtimeMax()
        {
            WriteDevice("V", "12/13/2026 10:00:00,1.50", "12/13/2026 10:00:01,2.50");
            // Rows are capped at one, and 2600 ms lets about two ticks offer both readings.
            Settings.Default.realtime_Max = 1;
            try
            {
                using (MainForm main = Start())
                {
                    main.toolStripButton_realtime.PerformClick();
                    Pump(() => false, 2600);
                    main.toolStripButton_realtime.PerformClick();
                    Assert.Equal(1, main.realTimeForm.dataGridView1.Rows.Count);
                }
            }
            finally
            {
                // Restored in finally because Settings.Default is shared by every test.
                Settings.Default.realtime_Max = 10000;
            }
        }

        [Fact]
        public void ClearEmptiesTheRealTimeRecords()
        {
            WriteDevice("V", "12/13/2026 10:00:00,1.50");
            using (MainForm main = Start())
            {
                RealTimeForm form = main.realTimeForm;
                main.toolStripButton_realtime.PerformClick();
                Pump(() => form.dataGridView1.Rows.Count >= 1);
                main.toolStripButton_realtime.PerformClick();

                ((ContextMenuStrip)form.dataGridView1.ContextMenuStrip).Items[0].PerformClick();

                Assert.Equal(new[] { "MessageBoxForm" }, dialogs);
                Assert.Equal(0, form.dataGridView1.Rows.Count);
                Assert.Empty(form.dataList_realtime);
                // Clearing is expected to remove the chart's curves, not just empty them.
                Assert.Empty(Chart(form, "userControl_Chart1").zedGraphControl_chart.GraphPane.CurveList);
            }
        }

        [Fact]
        public void DownloadFillsTheTabAndAlarmDrawsTheLimits()
        {
            // The alarm line sets limits 1.00 and 9.00; the next three lines become records 1 to
            // 3.
            WriteDevice("V", "alarm,1.00,9.00", "12/13/2026 10:00:00,2.00", "12/13/2026 10:00:10,4.50", "12/13/2026 10:00:20,8.00");
            using (MainForm main = Start())
            {
                RealTimeForm form = main.realTimeForm;
                // The download runs synchronously inside the click, so no pumping is needed.
                main.toolStripButton_download.PerformClick();

                Assert.Equal(1, form.ItemSortIndex);
                Assert.Equal("V", form.dataGridView2.Columns[1].HeaderText);
                // The third record, in the {number, value, time} order the device builds.
                Assert.Equal(new[] { "3", "8.00", "12/13/2026 10:00:20" }, form.dataGridView2.Rows[2].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
                Assert.Equal(3, Curve(form, "DataPoint").Points.Count);

                // The first click checks the button, and each limit curve is expected to have one
                // point at a constant height for each of the three records.
                main.toolStripButton_alarm.PerformClick();
                ZedGraph.CurveItem high = Curve(form, "TemperatureAlarmHigh");
                ZedGraph.CurveItem low = Curve(form, "TemperatureAlarmLow");
                Assert.Equal(new[] { 9.0, 9.0, 9.0 }, Enumerable.Range(0, high.Points.Count).Select(i => high.Points[i].Y));
                Assert.Equal(new[] { 1.0, 1.0, 1.0 }, Enumerable.Range(0, low.Points.Count).Select(i => low.Points[i].Y));

                // The second click unchecks it; the limit curves are expected to go while the data
                // curve stays.
                main.toolStripButton_alarm.PerformClick();
                Assert.Null(Curve(form, "TemperatureAlarmHigh"));
                Assert.Null(Curve(form, "TemperatureAlarmLow"));
                Assert.Equal(3, Curve(form, "DataPoint").Points.Count);
            }
        }

        [Fact]
        public void MeterFileGivenAtStartOpensIntoTheDownloadTab()
        {
            string path = Path.Combine(dir, "record.IMTR");
            ClassSerialize meter = ClassSerialize.GetSingleton();
            // The first row holds only the unit, and two records follow, so DataNum is 3 but only
            // 2 grid rows are expected.
            meter.DataContent = new List<string[]> { new[] { "mA" }, new[] { "1", "4.00", "12/13/2026 10:00:00" }, new[] { "2", "12.50", "12/13/2026 10:00:01" } };
            meter.DataNum = meter.DataContent.Count;
            meter.DataTime = DateTime.Now.ToShortDateString();
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                new BinaryFormatter().Serialize(stream, meter);
            }

            using (MainForm main = Start(path))
            {
                RealTimeForm form = main.realTimeForm;
                // Opening is expected to end with a message dialog, so waiting for one also waits
                // for the load.
                Pump(() => dialogs.Count > 0);

                Assert.Equal(1, form.ItemSortIndex);
                // The mA unit is expected to give device type 2.
                Assert.Equal(2, form.DeviceType);
                Assert.Equal("mA", form.dataGridView2.Columns[1].HeaderText);
                Assert.Equal(2, form.dataGridView2.Rows.Count);
                Assert.Equal("12.50", form.dataGridView2.Rows[1].Cells[1].Value);
                Assert.Equal(2, Curve(form, "DataPoint").Points.Count);
            }
        }

        [Serializable]
        public class NotMeterData
        {
            /// <summary>
            /// Static, so it stays set across forms; it is never reset, which keeps the final check
            /// strict.
            /// </summary>
            public static bool made;

            [OnDeserialized]
            private void Made(StreamingContext context)
            {
                made = true;
            }
        }

        [Fact]
        public void FileThatIsNoMeterFileGivesNoRows()
        {
            // One file is plain text and the other is a valid serialized graph of a foreign type,
            // so both a parse failure and a type refusal are covered.
            string text = Path.Combine(dir, "notes.IMTR");
            File.WriteAllText(text, "not a meter file");
            string other = Path.Combine(dir, "other.IMTR");
            using (FileStream stream = new FileStream(other, FileMode.Create))
            {
                new BinaryFormatter().Serialize(stream, new NotMeterData());
            }
            foreach (string path in new[] { text, other })
            {
                dialogs.Clear();
                using (MainForm main = Start(path))
                {
                    Pump(() => dialogs.Count > 0);
                    // Each file is expected to give exactly one message and no rows.
                    Assert.Equal(new[] { "MessageBoxForm" }, dialogs);
                    Assert.Equal(0, main.realTimeForm.dataGridView2.Rows.Count);
                }
            }
            // Proves the foreign type was refused before any instance was built.
            Assert.False(NotMeterData.made);
        }

        [Fact]
        public void SaveOfAnEmptyGridOnlySaysSo()
        {
            using (MainForm main = Start())
            {
                // With nothing to save, a single message is the only expected effect.
                main.toolStripButton_save.PerformClick();
                Assert.Equal(new[] { "MessageBoxForm" }, dialogs);
            }
        }
    }
}
