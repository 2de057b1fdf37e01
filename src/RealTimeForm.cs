/*
 * Shows datalogger readings on two tabs, each with a table and a ZedGraph chart: live readings on
 * the Real-Time tab, and downloaded or file-loaded records on the Download/Open tab. A live frame
 * stored through getbyteHex triggers a repaint of the reading panel. The Paint handler checks the
 * frame, draws the value, and appends it to the live grid, dataList_realtime, the live curve and a
 * CSV file. Record rows arrive as string arrays through downData or OpenData and go through
 * showDataThread into dataList_download and the second grid; showGraphThread then routes each row
 * to the chart by its first field. Public flags (isfirstRecode, isfirstDownload, isDownload,
 * isfirstOpen) decide which first-time setup runs, and OpenOrSave chooses between opening an .IMTR
 * file and saving the selected tab.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using System.IO;
using DT_170C.Properties;
using System.Threading;
using DT_171H.Protocal;
using System.Globalization;
using ZedGraph;
using DT_171H.data;

namespace DT_171H
{
    public partial class RealTimeForm : Form
    {
        public RealTimeForm()
        {
            InitializeComponent();
        }

        #region asynchronous method
        
        public string getHexString
        {
            get
            {
                return "";
            }
            set
            {
            }
        }
        private byte[] byteHex;
        /// <summary>
        /// Assigning a frame re-reads the row limit from settings. The panel is invalidated only
        /// while tab 0 is selected. On the other tab the frame stays in byteHex until a later paint
        /// consumes it or the next frame replaces it.
        /// </summary>
        public byte[] getbyteHex
        {
            get
            {
                return byteHex;
            }
            set
            {
                maxNum = Settings.Default.realtime_Max;
                byteHex = value;
                if (0== ItemSortIndex)
                {
                    panel_showTemp.Invalidate();
                }
            }
        }

        /// <summary>
        /// Write-only: each assigned row goes straight to showDataThread on the caller's thread.
        /// </summary>
        public string[] downData
        {
            set
            {
                showDataThread(value);
            }
        }

        /// <summary>
        /// Rows of the Download/Open tab in arrival order, including the unit marker rows ("V" or
        /// "mA"). ReUpdateGraphe replays this list and .IMTR saving writes it.
        /// </summary>
        public List<string[]> dataList_download = new List<string[]>();
        /// <summary>
        /// Live rows as {number, value, "MM/dd/yyyy HH:mm:ss"}, preceded by one unit marker row
        /// added on the first record after a clear.
        /// </summary>
        public List<string[]> dataList_realtime = new List<string[]>();

        #endregion

        /// <summary>
        /// Taken only by the download branch of showDataThread, so concurrent callers add grid rows
        /// and list entries one at a time.
        /// </summary>
        private object lockRect1 = new object();

        /// <summary>
        /// Empties every point list behind the second chart, removes its curves and graph objects,
        /// and redraws it empty. Exceptions are swallowed. dataList_download and dataGridView2 are
        /// left alone; the open methods clear those themselves before calling this.
        /// </summary>
        public void resetDownload()
        {
            try
            {
                tempList2.Clear();
                
                highList2.Clear();
                lowList2.Clear();
                humList2.Clear();
                aList.Clear();
                dewList.Clear();
                userControl_Chart2.zedGraphControl_chart.GraphPane.CurveList.Clear();
                userControl_Chart2.zedGraphControl_chart.GraphPane.GraphObjList.Clear();
                userControl_Chart2.zedGraphControl_chart.AxisChange();
                userControl_Chart2.zedGraphControl_chart.Refresh();
            }
            catch { }
        }

        /// <summary>
        /// Rebuilds the second chart from dataList_download. The PointPairList objects are emptied,
        /// not replaced, so new curves bind to the same instances. Replaying each row through
        /// showGraphThread re-creates the axis setup (marker rows) and the curves ("1" rows), so
        /// the current isShowAlarm, alarmHigh and alarmLow apply to every replayed point.
        /// </summary>
        public void ReUpdateGraphe()
        {
            try
            {
                
                tempList2.Clear();
                lowList2.Clear();
                highList2.Clear();
                humList2.Clear();
                aList.Clear();
                dewList.Clear();
                
                userControl_Chart2.zedGraphControl_chart.GraphPane.CurveList.Clear();
                userControl_Chart2.zedGraphControl_chart.GraphPane.GraphObjList.Clear();
                userControl_Chart2.zedGraphControl_chart.AxisChange();
                userControl_Chart2.zedGraphControl_chart.Refresh();
            }
            catch { }

            for (int i = 0; i < dataList_download.Count; i++)
            {
                showGraphThread(dataList_download[i]);
            }
            // A final redraw is needed because UpdateGraph2 only refreshes when tempList2 holds
            // exactly 100 points.
            userControl_Chart2.zedGraphControl_chart.AxisChange();
            userControl_Chart2.zedGraphControl_chart.Refresh();
        }

        /// <summary>
        /// Stores one record row and always passes it on to showGraphThread. Once showGraphThread
        /// reaches graph2_method1 (a marker row, or a row whose first field is "1"),
        /// isfirstDownload and isDownload are cleared. Only rows before that point take the locked
        /// download branch; later rows take the second branch.
        /// </summary>
        private void showDataThread(string[] value)
        {
            if (isDownload)
            {
                bool gotLock = false;
                try
                {
                    Monitor.Enter(lockRect1, ref gotLock);
                    // At the start of a download, a unit marker is inserted before the first data
                    // row: DeviceType 1 gives "V", any other value gives "mA".
                    if (isfirstDownload)
                    {
                        if (DeviceType == 1)
                        {
                            dataList_download.Add(new string[] { "V" });
                        }
                        else
                        {
                            dataList_download.Add(new string[] { "mA" });
                        }
                    }
                    try
                    {
                        // A failed grid add is ignored, so the row still reaches the list and the
                        // chart.
                        dataGridView2.Rows.Add(value);
                    }
                    catch
                    {
                    }
                    dataList_download.Add(value);
                }
                finally
                {
                    if (gotLock) Monitor.Exit(lockRect1);
                }
            }
            else
            {
                // The first field is either a unit marker ("V"/"mA") or a record number.
                string srcData = value[0];
                // When a file is being opened, its first row decides DeviceType: "V" sets 1,
                // anything else sets 2. graph2_method1 clears isfirstOpen when that row is
                // charted, so only the first row is treated this way.
                if (isfirstOpen)
                {
                    if (srcData == "V")
                    {
                        dataList_download.Add(new string[] { "V" });
                        DeviceType = 1;
                    }
                    else
                    {
                        dataList_download.Add(new string[] { "mA" });
                        DeviceType = 2;
                    }
                }
                try
                {
                    // Marker rows are kept out of the visible table but are still stored in
                    // dataList_download below.
                    if (srcData == "V" || srcData == "mA")
                    {
                    }
                    else
                    {
                        dataGridView2.Rows.Add(value);
                    }
                }
                catch
                {

                }
                dataList_download.Add(value);
            }
            showGraphThread(value);
        }


        #region update graph method

        /// <summary>
        /// Routes a row by its first field. Marker rows set showDataState (0 for "V", 1 for "mA")
        /// and prepare the axes. A row numbered "1" starts the curves with fields 1 (value) and 2
        /// (time). Every other row adds a point. For example, {"5", "3.25", time} reaches
        /// UpdateGraph2 and adds the point (time, 3.25).
        /// </summary>
        private void showGraphThread(object svalue)
        {
            string[] temp =  (string[])svalue;
            string srcData = temp[0];
            if (srcData == "V")
            {
                showDataState=0;
                graph2_method1(userControl_Chart2);
            }
            else if (srcData == "mA")
            {
                showDataState=1;
                graph2_method1(userControl_Chart2);
            }
            else if (temp[0] == "1")
            {   //start data
                graph2(userControl_Chart2, Convert.ToDouble(temp[1]), temp[2]); 
            }
            else
                UpdateGraph2(userControl_Chart2, temp[1], temp[2]);
        }

        #endregion

        private void RealTimeForm_Load(object sender, EventArgs e)
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            // Opens maximized and sets isChecked on both charts.
            this.WindowState = FormWindowState.Maximized;
            userControl_Chart1.isChecked = true;
            userControl_Chart2.isChecked = true;
        }

        /// <summary>
        /// Running number of live rows. It is pre-incremented, so the first row is 1; both clear
        /// methods reset it to 0.
        /// </summary>
        private int recordNum = 0;
        /// <summary>
        /// Runs the live pipeline on every repaint of the reading panel. The frame is drawn from
        /// the clip rectangle: a 319x204 clip at (0,0) gives a 315x200 rectangle at (2,2). A frame
        /// that passes the protocol check is drawn and recorded once. byteHex is then set to null,
        /// so a repaint with no new frame shows the start hint instead of a duplicate row.
        /// </summary>
        private void panel_showTemp_Paint(object sender, PaintEventArgs e)
        {
            Pen p = new Pen(Brushes.DarkGray, 4);
            p.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;    //设置画笔类型，
            e.Graphics.DrawRectangle(p, e.ClipRectangle.X + 2, e.ClipRectangle.Y + 2, e.ClipRectangle.Width - 4, e.ClipRectangle.Height - 4);//线的宽度
            
            if (dt171protocal.hexStringIsCorrectRealData(byteHex))
            {
                // With a limit of 1000, the 1001st frame is refused with a message. The early
                // return skips the null reset at the end, so that frame stays stored.
                if (dataGridView1.Rows.Count >= maxNum)
                {
                    e.Graphics.DrawString("Record data is already the maximum", new Font("Arial", 12, FontStyle.Bold), Brushes.Gray, new PointF(11, 96));
                    return;
                }
                // The reading is taken from bytes 5 and 6 of the frame and formatted with two
                // decimals (3.14159 becomes "3.14"). This one string feeds the grid, the list, the
                // chart and the CSV line.
                string temp = dt171protocal.getRealDataTemp(byteHex[5], byteHex[6]).ToString("F2");

                e.Graphics.DrawString(temp, new Font("Arial", 44, FontStyle.Bold), Brushes.Black, new PointF(20, 66));
                // The unit label and the grid column header are refreshed on every recorded frame
                // from DeviceType: 1 gives V, anything else gives mA.
                if (DeviceType == 1) 
                {
                    e.Graphics.DrawString("V", new Font("Arial", 20, FontStyle.Bold), Brushes.Green, new PointF(240, 92));
                    dataGridView1.Columns["dataGridViewTextBoxColumn2"].HeaderText = "V";
                }
                else
                {
                    e.Graphics.DrawString("mA", new Font("Arial", 20, FontStyle.Bold), Brushes.Green, new PointF(240, 92));
                    dataGridView1.Columns["dataGridViewTextBoxColumn2"].HeaderText = "mA";
                }

                //add to graph form 
                string dtnow = DateTime.Now.ToString(); 
                // The grid shows the culture-default DateTime text, while the list and the CSV
                // below use the fixed "MM/dd/yyyy HH:mm:ss" format.
                dataGridView1.Rows.Add((++recordNum).ToString(), temp, dtnow);
                // The first record after a clear sets up the axes and adds the live curve once,
                // and opens the list with its unit marker.
                if (isfirstRecode)
                {
                    isfirstRecode = false;
                    graph1(userControl_Chart1, float.Parse(temp), new XDate(DateTime.Now.AddSeconds(-1)).XLDate);

                    if (DeviceType == 1)//init datalist
                    {
                        dataList_realtime.Add(new string[] { "V" });
                    }
                    else
                    {
                        dataList_realtime.Add(new string[] { "mA" });
                    }
                }
                dataList_realtime.Add(new string[] { recordNum.ToString(), temp, DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") });
                // Adds the point at the current time; the time text passed here is not used for
                // the x value.
                UpdateGraph1(userControl_Chart1, temp, "Time");

                //add to excel file
                try
                {
                    // Lines are appended as number,value,timestamp under RecordData in the startup
                    // folder, named by autoSaveName ("Sample_Rate" by default). Any exception,
                    // such as a missing RecordData folder, is swallowed, so the reading is shown
                    // but not written.
                    string line = recordNum.ToString()+
                        "," + temp + "," +
                        DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + "\r\n";
                    File.AppendAllText(Application.StartupPath + "\\RecordData\\" + autoSaveName + ".csv", line);
                }
                catch { }
            }
            else
            {
                // An invalid or absent frame only shows the start hint; nothing is recorded.
                e.Graphics.DrawString("Click the Real-time button start record", new Font("Arial", 12, FontStyle.Bold), Brushes.Gray, new PointF(11, 96));
            }
            byteHex = null;
        }


        #region update graph method
        /// <summary>
        /// Adds one live point at the current time to tempList1. The curve created by graph_method2
        /// holds that list, so a redraw is enough to show the point. Axis title and redraw go
        /// through BeginInvoke when called off the chart's thread; the list add itself runs on the
        /// caller's thread. This title replaces the "Time (s)" set by graph1_method1.
        /// </summary>
        private void UpdateGraph1(DT_171H.Chart.UserControl_Chart userChart, string temp, string datetime)
        {
            try
            {
                if (userChart.InvokeRequired)
                {
                    userChart.BeginInvoke((MethodInvoker)delegate
                    {
                        userChart.zedGraphControl_chart.GraphPane.XAxis.Title.Text = "Time";
                    });
                }
                else
                    userChart.zedGraphControl_chart.GraphPane.XAxis.Title.Text = "Time";
            }
            catch { }

            double newTime1;
            newTime1 = new XDate(DateTime.Now).XLDate;

            // double.Parse throws on non-numeric text, and it is not caught here.
            double newdata = double.Parse(temp);
            tempList1.Add(newTime1, newdata);

            try
            {
                if (userChart.InvokeRequired)
                {
                    userChart.BeginInvoke((MethodInvoker)delegate
                    {
                        userChart.zedGraphControl_chart.AxisChange();
                        userChart.zedGraphControl_chart.Refresh();
                    });
                }
                else
                {
                    userChart.zedGraphControl_chart.AxisChange();
                    userChart.zedGraphControl_chart.Refresh();
                }
            }
            catch { }
        }

        /// <summary>
        /// Adds one record point to the second chart. The x value comes from the row's timestamp
        /// text, not the clock. When isShowAlarm is set, high and low alarm points get the same x,
        /// so those curves draw flat lines at alarmHigh and alarmLow across the data's time span.
        /// </summary>
        private void UpdateGraph2(DT_171H.Chart.UserControl_Chart userChart, string temp, string datetime)
        {
            try
            {
                if (userChart.InvokeRequired)
                {
                    userChart.BeginInvoke((MethodInvoker)delegate
                    {
                        userChart.zedGraphControl_chart.GraphPane.XAxis.Title.Text = "Time";
                    });
                }
                else
                    userChart.zedGraphControl_chart.GraphPane.XAxis.Title.Text = "Time";
            }
            catch (Exception ex) { MessageBox.Show(ex.ToString()); }
            double newTime;
            try
            {
                // Exact "MM/dd/yyyy HH:mm:ss" parsing is tried first. The fallback
                // Convert.ToDateTime is not caught, so text matching neither propagates an
                // exception to the caller.
                DateTime pointTime = DateTime.ParseExact(datetime, "MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture);//value[6]
                newTime = new XDate(pointTime).XLDate;
            }
            catch
            {
                DateTimeFormatInfo fmt = new DateTimeFormatInfo();
                fmt.ShortDatePattern = "MM/dd/yyyy HH:mm:ss";
                DateTime time = Convert.ToDateTime(datetime, fmt);
                newTime = new XDate(time).XLDate;
            }

            double newdata = double.Parse(temp);

                if (isShowAlarm)
                {
                    tempList2.Add(newTime, newdata);
                    highList2.Add(newTime, alarmHigh);
                    lowList2.Add(newTime, alarmLow);
                }
                else
                    tempList2.Add(newTime, newdata);

            // Redraws only when the count is exactly 100. With 250 rows the chart redraws once, at
            // the 100th point; the final picture comes from UpdateGraphUI2 or ReUpdateGraphe.
            if (tempList2.Count != 100)
                return;
            try
            {
                if (userChart.InvokeRequired)
                {
                    userChart.BeginInvoke((MethodInvoker)delegate
                    {
                        userChart.zedGraphControl_chart.AxisChange();
                        userChart.zedGraphControl_chart.Refresh();
                    });
                }
                else
                {
                    userChart.zedGraphControl_chart.AxisChange();
                    userChart.zedGraphControl_chart.Refresh();
                }
            }
            catch { }
        }

        /// <summary>
        /// Redraws the second chart on its UI thread. It is skipped until the control has a window
        /// handle, since BeginInvoke needs one. Opening calls it when a file finishes loading or is
        /// cancelled.
        /// </summary>
        public void UpdateGraphUI2()
        {
            try
            {
                if (userControl_Chart2.IsHandleCreated)
                    if (userControl_Chart2.InvokeRequired)
                    {
                        userControl_Chart2.BeginInvoke((MethodInvoker)(() =>
                        {
                            userControl_Chart2.zedGraphControl_chart.AxisChange();
                            userControl_Chart2.zedGraphControl_chart.Refresh();
                        }));

                    }
                    else
                    {
                        userControl_Chart2.zedGraphControl_chart.AxisChange();
                        userControl_Chart2.zedGraphControl_chart.Refresh();
                    }
            }catch
            {
            }
        }

        #endregion

        private void RealTimeForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            
        }

        #region chart graph

        /// <summary>
        /// Sets up the live chart's titles and axes, then adds its curve. Both BeginInvoke calls
        /// post to the same control's queue, so they run in that order. The start value and time
        /// parameters are not read.
        /// </summary>
        private void graph1(DT_171H.Chart.UserControl_Chart userChart,float start_temp,double time)
        {
            if(userChart.InvokeRequired)
            {
                userChart.BeginInvoke((MethodInvoker)delegate
                {
                    graph1_method1(userChart);
                });
            }
            else
                graph1_method1(userChart);

            if (userChart.InvokeRequired)
            {
                userChart.BeginInvoke((MethodInvoker)delegate
                {
                    graph_method2(userChart);
                });
            }
            else
                graph_method2(userChart);
        }




        /// <summary>
        /// Adds the live "DataPoint" curve bound to tempList1, with a filled red ellipse symbol.
        /// Each call adds another curve, so callers run it only when isfirstRecode is set, which
        /// the clear methods restore after emptying CurveList.
        /// </summary>
        private void graph_method2(DT_171H.Chart.UserControl_Chart userChart)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddEllipse(-0.15f, -0.15f, 0.3f, 0.3f);//<-the size of the axes are 1.0 per unit<-->TO convert the mouse point<-->the stoke with is also one
            LineItem myCurve1 = userChart.zedGraphControl_chart.GraphPane.AddCurve("DataPoint", tempList1, Color.Red, SymbolType.Circle);
            myCurve1.Symbol.Fill = new ZedGraph.Fill(Color.Red);
            myCurve1.Color = Color.Red;
            myCurve1.Symbol.Type = SymbolType.UserDefined;
            myCurve1.Symbol.UserSymbol = gp;

            //设置X轴的显示类型为time   LineItem
            userChart.zedGraphControl_chart.GraphPane.XAxis.Type = AxisType.DateAsOrdinal;

            userChart.zedGraphControl_chart.GraphPane.XAxis.Scale.Format = "HH:mm:ss";
            userChart.zedGraphControl_chart.GraphPane.XAxis.MajorGrid.IsVisible = true;     //显示网格
            userChart.zedGraphControl_chart.GraphPane.Y2Axis.IsVisible = true;
            userChart.zedGraphControl_chart.GraphPane.Fill.IsScaled = true;

            userChart.zedGraphControl_chart.GraphPane.Chart.Fill = new Fill(Color.White, Color.White, 45f);

            userChart.zedGraphControl_chart.AxisChange();
            userChart.zedGraphControl_chart.Refresh();
        }

        /// <summary>
        /// DateAsOrdinal places points by index and labels them with their dates, so gaps between
        /// readings do not widen the spacing. The Y title follows DeviceType: 1 gives Voltage, any
        /// other value gives Current.
        /// </summary>
        private void graph1_method1(DT_171H.Chart.UserControl_Chart userChart)
        {
            userChart.zedGraphControl_chart.GraphPane.Title.Text = "Datalogger Graph";
            userChart.zedGraphControl_chart.GraphPane.XAxis.Title.Text = "Time (s)";
            if (DeviceType == 1)
            {
                userChart.zedGraphControl_chart.GraphPane.YAxis.Title.Text = "Voltage (V)";
            }
            else
            {
                userChart.zedGraphControl_chart.GraphPane.YAxis.Title.Text = "Current (mA)";
            }

            userChart.zedGraphControl_chart.GraphPane.XAxis.Type = AxisType.DateAsOrdinal;
            userChart.zedGraphControl_chart.GraphPane.XAxis.Scale.MaxAuto = true;
            userChart.zedGraphControl_chart.GraphPane.XAxis.MajorGrid.IsVisible = true;     //显示网格
            userChart.zedGraphControl_chart.GraphPane.YAxis.MajorGrid.IsVisible = true;     //显示网格

            //清除竖滚动条
            userChart.zedGraphControl_chart.IsShowVScrollBar = false;
        }
        #endregion

        #region download data
        /// <summary>
        /// Starts the record curves: prepares the axes, converts the row's time using the same
        /// parse-then-fallback as UpdateGraph2, adds the first point (plus alarm points when
        /// enabled), then adds the curves.
        /// </summary>
        private void graph2(DT_171H.Chart.UserControl_Chart userChart,double start_temp,string time)
        {
            if (userChart.InvokeRequired)
            {
                userChart.BeginInvoke((MethodInvoker)delegate
                {
                    graph2_method1(userChart);
                });
            }
            else
                graph2_method1(userChart);
            double newTime;
            DateTime pointTime;
            try
            {
                pointTime = DateTime.ParseExact(time, "MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture);//value[6]
                newTime = new XDate(pointTime).XLDate;
            }
            catch
            {
                DateTimeFormatInfo fmt = new DateTimeFormatInfo();
                fmt.ShortDatePattern = "MM/dd/yyyy HH:mm:ss";
                DateTime time1 = Convert.ToDateTime(time, fmt);
                newTime = new XDate(time1).XLDate;
            }
            // Runs exactly once.
            for (int j = 0; j < 1; j++)    //start record
            {
                tempList2.Add(newTime, start_temp);
                if (isShowAlarm)
                {
                    highList2.Add(newTime, alarmHigh);
                    lowList2.Add(newTime, alarmLow);
                }
            }
            
            //added to add single point to show
            if (userChart.InvokeRequired)
            {
                userChart.BeginInvoke((MethodInvoker)delegate
                {
                    graph2_method2(userChart);
                });
            }
            else
                graph2_method2(userChart);
            
        }


        /// <summary>
        /// With alarms enabled it adds three curves sharing one symbol path: the data (red), the
        /// high limit (orange) and the low limit (blue). Otherwise it adds the data curve only. The
        /// curves hold the lists themselves, so points added later by UpdateGraph2 appear on the
        /// next redraw. Each "1" row calls this again and adds another set of curves over the same
        /// lists.
        /// </summary>
        private void graph2_method2(DT_171H.Chart.UserControl_Chart userChart)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddEllipse(-0.15f, -0.15f, 0.3f, 0.3f);//<-the size of the axes are 1.0 per unit<-->TO convert the mouse point<-->the stoke with is also one
            
            if (isShowAlarm)
            {
                LineItem myCurve1 = userChart.zedGraphControl_chart.GraphPane.AddCurve("DataPoint", tempList2, Color.Red, SymbolType.Circle);
                myCurve1.Symbol.Fill = new ZedGraph.Fill(Color.Red);
                myCurve1.Color = Color.Red;
                myCurve1.Symbol.Type = SymbolType.UserDefined;
                myCurve1.Symbol.UserSymbol = gp;
                //
                LineItem myCurve2 = userChart.zedGraphControl_chart.GraphPane.AddCurve("TemperatureAlarmHigh", highList2, Color.Blue, SymbolType.UserDefined);
                myCurve2.Symbol.Fill = new ZedGraph.Fill(Color.Orange);
                myCurve2.Color = Color.Orange;
                myCurve2.Symbol.Type = SymbolType.UserDefined;
                myCurve2.Symbol.UserSymbol = gp;
                //
                LineItem myCurve3 = userChart.zedGraphControl_chart.GraphPane.AddCurve("TemperatureAlarmLow", lowList2, Color.Blue, SymbolType.UserDefined);
                myCurve3.Symbol.Fill = new ZedGraph.Fill(Color.Blue);
                myCurve3.Color = Color.Blue;
                myCurve3.Symbol.Type = SymbolType.UserDefined;
                myCurve3.Symbol.UserSymbol = gp;
            }
            else
            {
                LineItem myCurve1 = userChart.zedGraphControl_chart.GraphPane.AddCurve("DataPoint", tempList2, Color.Red, SymbolType.Circle);
                myCurve1.Symbol.Fill = new ZedGraph.Fill(Color.Red);
                myCurve1.Color = Color.Red;
                myCurve1.Symbol.Type = SymbolType.UserDefined;
                myCurve1.Symbol.UserSymbol = gp;
            }
            
            userChart.zedGraphControl_chart.GraphPane.XAxis.MajorGrid.IsVisible = true;     //显示网格
            userChart.zedGraphControl_chart.GraphPane.Fill.IsScaled = true;

            userChart.zedGraphControl_chart.GraphPane.Chart.Fill = new Fill(Color.White, Color.White, 45f);

            userChart.zedGraphControl_chart.AxisChange();
            userChart.zedGraphControl_chart.Refresh();
        }
        
        /// <summary>
        /// Resets zoom and sets the titles. On the first row of an open or a download, it sets the
        /// Y title and the Column2 header from DeviceType (1 gives V, otherwise mA) and clears that
        /// first-time flag. The download branch also clears isDownload, which ends the locked path
        /// in showDataThread.
        /// </summary>
        private void graph2_method1(DT_171H.Chart.UserControl_Chart userChart)
        {
            userChart.zedGraphControl_chart.ZoomOutAll(userChart.zedGraphControl_chart.GraphPane);
            userChart.zedGraphControl_chart.GraphPane.Title.Text = "Datalogger Graph";
            userChart.zedGraphControl_chart.GraphPane.XAxis.Title.Text = "Time (s)";
            if (isfirstOpen)
            {
                if (DeviceType == 1)
                {
                    userChart.zedGraphControl_chart.GraphPane.YAxis.Title.Text = "Voltage (V)";
                    dataGridView2.Columns["Column2"].HeaderText = "V";
                }
                else
                {
                    userChart.zedGraphControl_chart.GraphPane.YAxis.Title.Text = "Current (mA)";
                    dataGridView2.Columns["Column2"].HeaderText = "mA";
                }
                isfirstOpen = false;
            }
            //first download
            if (isfirstDownload)
            {
                if (DeviceType == 1)
                {
                    userChart.zedGraphControl_chart.GraphPane.YAxis.Title.Text = "Voltage (V)";
                    dataGridView2.Columns["Column2"].HeaderText = "V";
                }
                else
                {
                    userChart.zedGraphControl_chart.GraphPane.YAxis.Title.Text = "Current (mA)";
                    dataGridView2.Columns["Column2"].HeaderText = "mA";
                }
                isfirstDownload = false;
                isDownload = false;
            }

            userChart.zedGraphControl_chart.GraphPane.XAxis.Type = AxisType.DateAsOrdinal;
            userChart.zedGraphControl_chart.GraphPane.XAxis.Scale.MaxAuto = true;
            userChart.zedGraphControl_chart.GraphPane.XAxis.MajorGrid.IsVisible = true;     //显示网格
            userChart.zedGraphControl_chart.GraphPane.YAxis.MajorGrid.IsVisible = true;     //显示网格

            //清除竖滚动条
            userChart.zedGraphControl_chart.IsShowVScrollBar = false;

            //display without data
            userChart.zedGraphControl_chart.GraphPane.XAxis.Type = AxisType.DateAsOrdinal;
           userChart.zedGraphControl_chart.GraphPane.XAxis.Scale.Format = "HH:mm:ss";
        }
        #endregion

        #region read path data

        /// <summary>
        /// 0 opens a file, and any exception from opening is reported as a format error. 1 saves
        /// the table of the selected tab, refusing an empty one. Other values do nothing.
        /// </summary>
        public int OpenOrSave
        {
            set
            {
                if (value == 0)
                {
                    try
                    {
                        //open and graph
                        OpenExcelData();
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("Files format error!");
                    }
                }
                else if(value == 1)
                {
                    
                    if (tabControl_show.SelectedIndex == 0)
                    {
                        if (dataGridView1.RowCount < 1)
                        {
                            MessageBox.Show("Data is not saved!");
                            return;
                        }
                        dataGridViewSaveToCSV(this.dataGridView1);
                    }
                    if (tabControl_show.SelectedIndex == 1)
                    {
                        if (dataGridView2.RowCount < 1)
                        {
                            MessageBox.Show("Data is not saved!");
                            return;
                        }
                        dataGridViewSaveToCSV(this.dataGridView2);
                    }
                }
            }
        }


        /// <summary>
        /// open excel data
        /// </summary>
        private void OpenExcelData()
        {
            
            // Reads an .IMTR file by binary deserialization into ClassSerialize and takes its
            // DataContent rows. A file that does not deserialize to ClassSerialize leaves
            // objectCopy null, so DataContent throws and OpenOrSave reports a format error. It
            // then clears the previous record data, loads the rows on a background thread, and
            // blocks on the modal progress dialog until that dialog is closed.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "Open Meter Files";
            ofd.Filter = "Meter Files(*.IMTR) | *.IMTR|ALL Files(*.*) | *.*";
            if (ofd.ShowDialog() == DialogResult.OK)
            {


                string strFileName = Path.GetFileName(ofd.FileName);
                string strFilePath = Path.GetDirectoryName(ofd.FileName);
                string savePath = ofd.FileName;//储存新的文件的物理路径 
                if (!File.Exists(savePath))
                {
                    MessageBox.Show(String.Format("File {0} does not Exist", savePath));
                    return;
                }
                using (var ms = new FileStream(savePath, FileMode.Open))
                {

                    //文件反序列化
                    var bFormmater = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    bFormmater.Binder = new ClassSerializeBinder();
                    var objectCopy = bFormmater.Deserialize(ms) as ClassSerialize;
                    ms.Close();
                    var listrw = objectCopy.DataContent;

                    // Switching to tab 1 also stops getbyteHex from invalidating the live panel
                    // while the file loads.
                    ItemSortIndex = 1;
                   
                    dataList_download.Clear();
                    resetDownload();
                    if (dataGridView2.Rows.Count > 0)
                    {
                        dataGridView2.Rows.Clear();
                    }
                    // Makes the file's first row, its unit marker, decide DeviceType in
                    // showDataThread.
                    isfirstOpen = true;
                    
                     isStopOpen = false;
                     downprocess = new downProcessForm();
                    downprocess.Owner = this;
                    downprocess.Text = "Opening...";
                    // showUIProcess_open closes the dialog when the row index reaches this count
                    // minus one.
                    downprocess.progressBar1.Maximum = listrw.Count;
                    downprocess.Cancel_Process_Event +=
                        new EventHandler(downprocess_Cancel_Process_Event);
                     new Thread(OpenData)
                   {
                       IsBackground = true
                   }.Start(listrw);

                     // The worker thread is already running, so rows may start loading before the
                     // dialog appears.
                     downprocess.ShowDialog();
                   
                }
            }
        }

        /// <summary>
        /// Opens the given .IMTR path with the same steps as OpenExcelData, without a file dialog.
        /// Any exception, including a missing file or a wrong format, is shown as its message.
        /// </summary>
        public void StartRunOpenFile(string meterFile)
        {
            try
            {
                using (var ms = new FileStream(meterFile, FileMode.Open))
                {

                    //文件反序列化
                    var bFormmater = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    bFormmater.Binder = new ClassSerializeBinder();
                    var objectCopy = bFormmater.Deserialize(ms) as ClassSerialize;
                    ms.Close();
                    var listrw = objectCopy.DataContent;

                    ItemSortIndex = 1;
                    dataList_download.Clear();
                    resetDownload();
                    dataGridView2.Rows.Clear();
                    isfirstOpen = true;
                    isStopOpen = false;
                    downprocess = new downProcessForm();
                    downprocess.Owner = this;
                    downprocess.Text = "Opening...";
                    downprocess.progressBar1.Maximum = listrw.Count;

                    downprocess.Cancel_Process_Event +=
                        new EventHandler(downprocess_Cancel_Process_Event);
                    new Thread(OpenData)
                    {
                        IsBackground = true
                    }.Start(listrw);

                    downprocess.ShowDialog();

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Runs on a background thread. Each row is passed to showDataThread on the grid's UI
        /// thread through a synchronous Invoke, so rows enter in file order. Because Invoke waits,
        /// the captured loop variable i still holds the current index. isStopOpen is checked before
        /// each row; on cancel, the rows loaded so far stay and the chart is redrawn.
        /// </summary>
        private void OpenData(object value)
        {
            List<string[]> mylist = value as List<string[]>;
            
            for (int i = 0; i < mylist.Count;i++ )
            {
                if (isStopOpen)
                {
                    UpdateGraphUI2();
                    return;
                }
                if (dataGridView2.InvokeRequired)
                {
                    dataGridView2.Invoke((MethodInvoker)delegate
                    {
                        showDataThread(mylist[i]);
                    });
                }
                else
                {
                    showDataThread(mylist[i]);
                }
                // A separate background thread updates the progress bar for each row, receiving
                // the row index as a boxed int.
                new Thread(showUIProcess_open)
                {
                    IsBackground = true
                }.Start(i);
            }
       }
        
         
        /// <summary>
        /// Moves the progress bar to the given index. At the last index (249 for 250 rows) it
        /// closes the dialog and redraws the chart. Exceptions, such as a dialog already closed by
        /// cancelling, are swallowed.
        /// </summary>
        private void showUIProcess_open(object inum)
        {
            try
            {
                if (downprocess.InvokeRequired)
                {
                    downprocess.Invoke((MethodInvoker)(()=>
                    {
                        downprocess.processValue = (int)inum;
                        if ((int)inum == downprocess.progressBar1.Maximum - 1)
                        {
                            downprocess.Close();
                            MessageBox.Show("Opened Successful");
                            UpdateGraphUI2();
                        }
                    }));
                    
                }
                else
                {
                    downprocess.processValue = (int)inum;
                    if ((int)inum == downprocess.progressBar1.Maximum - 1)
                    {
                        downprocess.Close();
                       
                        UpdateGraphUI2();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only sets the flag; OpenData reads it before its next row and stops there.
        /// </summary>
        private void downprocess_Cancel_Process_Event(object sender, EventArgs e)
        {
            isStopOpen = true;
        }

        /// <summary>
        /// Renames the live grid's first column and sizes columns to their cells, ignoring header
        /// text.
        /// </summary>
        private void formatDataGrid()
        {
            dataGridView1.ColumnHeadersVisible = true;
            dataGridView1.Columns[0].Name = "Path Name";
            dataGridView1.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader);
        }
        #endregion

        #region file save path
        /// <summary>
        /// 导出数据为csv格式文件，适应于大文件数据导出
        /// </summary>
        /// <param name="dataGridView"></param>
        private void dataGridViewSaveToCSV(DataGridView dataGridView)
        {

            // An empty grid only shows a message; no dialog is opened.
            if (dataGridView.Rows.Count == 0)
            {
                MessageBox.Show("No data available!", "Meterbox", MessageBoxButtons.OK, MessageBoxIcon.Information);

            }
            else
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "Meter Files(*.IMTR) | *.IMTR|CSV Files (*.CSV)|*.CSV";
                saveFileDialog.FilterIndex = 0;
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.FileName = null;
                saveFileDialog.Title = "Save path of the file to be exported";
                //文件导出 保存路径
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // FilterIndex is 1-based, so 1 is the .IMTR entry. That format saves the
                    // selected tab's list, not its grid, so marker rows are included. An empty or
                    // null list writes nothing and shows no message.
                    if (saveFileDialog.FilterIndex == 1)
                    {
                        List<string[]> saveDataList = new List<string[]>();
                        if (tabControl_show.SelectedIndex == 0)
                        {
                            saveDataList = dataList_realtime;
                        }
                        else
                        {
                            saveDataList = dataList_download;
                        }
                        if (saveDataList != null && saveDataList.Count > 0)          //初始化大于零
                        {
                            isFileSave = true;
                            // The object from GetSingleton gets this list, its row count and
                            // today's short date in the current culture, then is binary-serialized
                            // to the chosen file.
                            var objectToCopy = ClassSerialize.GetSingleton();
                            //拷贝序列化 
                            objectToCopy.DataContent = saveDataList;
                            objectToCopy.DataNum = saveDataList.Count;
                            objectToCopy.DataTime = DateTime.Now.ToShortDateString();
                            using (var ms = new FileStream(saveFileDialog.FileName, FileMode.Create))
                            {

                                var bFormmater = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                                bFormmater.Serialize(ms, objectToCopy);
                                ms.Close();
                            }
                        }
                    }
                    else
                    {
                        // The CSV branch writes the grid itself: one header line of column titles,
                        // then one line per row.
                        Stream myStream;
                        myStream = saveFileDialog.OpenFile();
                        StreamWriter sw = new StreamWriter(myStream, Encoding.UTF8);
                        string str = "";
                        //根据自定义的列名+"，"，添加到一行数据中去。最后移除最后一个","逗号
                        try
                        {
                            for (int j = 0; j < dataGridView.ColumnCount; j++)//写入标题
                            {
                                // The comma goes before every column but the first, so lines have
                                // no trailing separator.
                                if (j > 0) str += ",";
                                str += dataGridView.Columns[j].HeaderText;
                            }
                            str.Remove(str.Length - 1);
                            sw.WriteLine(str);
                            //写入列内容
                            str = "";
                            for (int i = 0; i < dataGridView.Rows.Count; i++)
                            {
                                str = "";
                                for (int j = 0; j < dataGridView.Columns.Count; j++)
                                {
                                    if (j > 0) str += ",";
                                    // Empty cells become empty fields. Commas inside a value are
                                    // replaced with a full-width comma, so "1,5" is written as
                                    // "1，5" and does not split the field.
                                    if (dataGridView.Rows[i].Cells[j].Value == null) str += "";
                                    else
                                    {
                                        string tempstr = dataGridView.Rows[i].Cells[j].Value.ToString().Trim();//替换掉，防止和CSV的逗号分隔符冲突
                                        str += tempstr.Replace(",", "，");
                                    }
                                }
                                //移除末尾多余的
                                str.Remove(str.Length - 1);
                                sw.WriteLine(str);
                            }
                            // Closing the writer flushes it to the file; only then is the save
                            // marked and reported.
                            sw.Close();
                            myStream.Close();

                            isFileSave = true;
                            MessageBox.Show("Data has been exported to：" + saveFileDialog.FileName, "Exporting Completed", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.Message, "Exporting Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// True until the first live record after a clear; the Paint handler resets it to false.
        /// </summary>
        public bool isfirstRecode = true;
        /// <summary>
        /// Set by callers to mark download mode; graph2_method1 clears both flags once the first
        /// row is charted.
        /// </summary>
        public bool isfirstDownload = false;
        public bool isDownload = false;
        /// <summary>
        /// Set by the open methods; graph2_method1 clears it after applying the file's unit.
        /// </summary>
        public bool isfirstOpen = false;
        public bool isFileSave = true;
        public static bool isOpenState = false;
        
        /// <summary>
        /// Row limit for the live grid; it is re-read from settings on every incoming frame.
        /// </summary>
        public int maxNum = Settings.Default.realtime_Max;
        

        /// <summary>
        /// Data points of the Download/Open chart; the next two lists hold its alarm-limit lines.
        /// </summary>
        private ZedGraph.PointPairList tempList2 = new ZedGraph.PointPairList();//温度
        private ZedGraph.PointPairList humList2 = new ZedGraph.PointPairList();//湿度
        private ZedGraph.PointPairList lowList2 = new ZedGraph.PointPairList();//警告测量数据
        private ZedGraph.PointPairList highList2 = new ZedGraph.PointPairList(); //警告测量数据
        private ZedGraph.PointPairList aList = new ZedGraph.PointPairList();
        private ZedGraph.PointPairList dewList = new ZedGraph.PointPairList();

        /// <summary>
        /// Points of the live curve; graph_method2 binds the curve to this instance.
        /// </summary>
        private ZedGraph.PointPairList tempList1 = new ZedGraph.PointPairList();//温度
        private ZedGraph.PointPairList humList1 = new ZedGraph.PointPairList();//湿度
       
        /// <summary>
        /// Progress dialog of the current open; each open replaces it.
        /// </summary>
        private downProcessForm downprocess;
        /// <summary>
        /// 0 after a "V" marker row, 1 after an "mA" marker row.
        /// </summary>
        public int showDataState;
        public bool isShowAlarm = false;
        public double alarmLow;
        public double alarmHigh;
        /// <summary>
        /// 1 is treated as volts; any other value as milliamps.
        /// </summary>
        public int DeviceType;
        public static bool isFirstAddData = true;
        /// <summary>
        /// Base name of the CSV file that live readings are appended to.
        /// </summary>
        public string autoSaveName="Sample_Rate";

        /// <summary>
        /// Cancel flag for OpenData, reset to false at the start of each open.
        /// </summary>
        private bool isStopOpen = false;
        private bool isFirstSelectIndex = true;
        /// <summary>
        /// The selected tab index: 0 is Real-Time, 1 is Download/Open. The getbyteHex setter
        /// compares it with 0 before invalidating the live panel.
        /// </summary>
        public int ItemSortIndex
        {
            get
            {                
                return this.tabControl_show.SelectedIndex;
            }
            set
            {                
                this.tabControl_show.SelectedIndex = value;
            }
        }
        //切换界面刷新图形
        private void tabControl_show_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The first time tab 1 is selected, isChecked is set on its chart; later visits do
            // nothing.
            if (1 == tabControl_show.SelectedIndex)
            {
                //只执行一次，首次进入页面时刷新图形
                if (isFirstSelectIndex)
                {
                    userControl_Chart2.isChecked = true;
                    isFirstSelectIndex = false;
                }
            }
        }

        private void tabControl_show_TabIndexChanged(object sender, EventArgs e)
        {
        }

        //清空数据
        public void clearChartAndList()
        {
            // Resets the live side completely. Because isfirstRecode is restored and recordNum
            // returns to 0, the next frame rebuilds the curve and list marker and is numbered 1
            // again.
            dataGridView1.Rows.Clear();
            dataList_realtime.Clear();
            userControl_Chart1.zedGraphControl_chart.GraphPane.CurveList.Clear();
            userControl_Chart1.zedGraphControl_chart.GraphPane.GraphObjList.Clear();
            userControl_Chart1.zedGraphControl_chart.AxisChange();
            userControl_Chart1.zedGraphControl_chart.Refresh();
            humList1.Clear();
            tempList1.Clear();
            aList.Clear();
            dewList.Clear();
            isfirstRecode = true;
            recordNum = 0;
        }
        private void clearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Runs from the grid's context menu or its Delete shortcut and, after a Yes, repeats
            // the steps of clearChartAndList. Exceptions are swallowed.
            if (DialogResult.Yes == MessageBox.Show("Do you deleted  the recode data?", "delete recode", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                try
                {
                    dataGridView1.Rows.Clear();
                    dataList_realtime.Clear();
                    userControl_Chart1.zedGraphControl_chart.GraphPane.CurveList.Clear();
                    userControl_Chart1.zedGraphControl_chart.GraphPane.GraphObjList.Clear();
                    userControl_Chart1.zedGraphControl_chart.AxisChange();
                    userControl_Chart1.zedGraphControl_chart.Refresh();
                    humList1.Clear();
                    tempList1.Clear();
                    aList.Clear();
                    dewList.Clear();
                    isfirstRecode = true;
                    recordNum = 0;
                }
                catch { }
            }
        }
    }
}
