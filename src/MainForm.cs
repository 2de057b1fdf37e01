/*
 * Main MDI window that hosts one RealTimeForm and drives it from the toolbar. Real-time mode makes
 * a LoggerDevice and passes it one frame a second through the timer. Download reads every logged
 * record into the form one at a time and then redraws. Alarm, Open and Save act only by setting
 * properties on the form. An optional first command-line argument names a meter file, which is
 * opened once the window has been shown.
 */
using System;
using System.Windows.Forms;

namespace DT_171H
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Created along with the field, so it exists before the constructor runs and is the only
        /// RealTimeForm this window uses; Load makes it a child.
        /// </summary>
        protected internal RealTimeForm realTimeForm = new RealTimeForm();
        /// <summary>
        /// Replaced each time real time is switched on; the timer tick reads it, and the timer is
        /// started only after it is assigned.
        /// </summary>
        private LoggerDevice device;
        private string meterFile;

        public MainForm(string[] args)
        {
            InitializeComponent();
            // Only the first argument is kept; any further arguments are ignored.
            if (args.Length > 0)
            {
                meterFile = args[0];
            }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            realTimeForm.MdiParent = this;
            realTimeForm.Show();
        }

        private void MainForm_Shown(object sender, EventArgs e)
        {
            // Shown comes after Load, so the child form is already visible when the file opens.
            if (meterFile != null)
            {
                realTimeForm.StartRunOpenFile(meterFile);
            }
        }

        private void toolStripButton_realtime_Click(object sender, EventArgs e)
        {
            // CheckOnClick flips Checked before Click is raised, so Checked here is the new state.
            if (toolStripButton_realtime.Checked)
            {
                // A fresh device each time rereads its source, so readings restart from the first
                // one.
                device = new LoggerDevice();
                realTimeForm.clearChartAndList();
                realTimeForm.DeviceType = device.DeviceType;
                realTimeForm.ItemSortIndex = 0;
                timer_realtime.Start();
            }
            else
            {
                // Stopping the timer keeps the device, but the next start replaces it.
                timer_realtime.Stop();
            }
        }

        private void timer_realtime_Tick(object sender, EventArgs e)
        {
            // Runs every 1000 ms; the form receives a whole raw frame.
            realTimeForm.getbyteHex = device.getRealTimeFrame();
        }

        private void toolStripButton_download_Click(object sender, EventArgs e)
        {
            // A separate device from the real-time one, so a download does not move the real-time
            // reading position.
            LoggerDevice logger = new LoggerDevice();
            realTimeForm.resetDownload();
            realTimeForm.dataList_download.Clear();
            realTimeForm.dataGridView2.Rows.Clear();
            // The unit and alarm limits are set before any record is fed in, and the
            // first-download flag is raised before the first record.
            realTimeForm.DeviceType = logger.DeviceType;
            realTimeForm.alarmLow = logger.alarmLow;
            realTimeForm.alarmHigh = logger.alarmHigh;
            realTimeForm.isDownload = true;
            realTimeForm.isfirstDownload = true;
            realTimeForm.ItemSortIndex = 1;
            // Each record is {number, value, time}; each one goes through the downData setter.
            foreach (string[] record in logger.getRecords())
            {
                realTimeForm.downData = record;
            }
            // The chart is redrawn once, after all records have been fed in.
            realTimeForm.UpdateGraphUI2();
        }

        private void toolStripButton_alarm_Click(object sender, EventArgs e)
        {
            // This is already the toggled state, so on and off alternate with each click.
            realTimeForm.isShowAlarm = toolStripButton_alarm.Checked;
            realTimeForm.ReUpdateGraphe();
        }

        private void toolStripButton_open_Click(object sender, EventArgs e)
        {
            // The assignment itself is the request: 0 asks to open and 1 asks to save.
            realTimeForm.OpenOrSave = 0;
        }

        private void toolStripButton_save_Click(object sender, EventArgs e)
        {
            realTimeForm.OpenOrSave = 1;
        }
    }
}
