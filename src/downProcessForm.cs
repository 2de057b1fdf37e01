/*
 * Progress dialog. Setting processValue moves the bar, which throws if the value is outside the
 * bar's range. Cancel notifies any subscribers, then always closes the dialog.
 */
using System;
using System.Windows.Forms;

namespace DT_171H
{
    public partial class downProcessForm : Form
    {
        public downProcessForm()
        {
            InitializeComponent();
        }

        public event EventHandler Cancel_Process_Event;

        public int processValue
        {
            set
            {
                progressBar1.Value = value;
            }
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            if (Cancel_Process_Event != null)
            {
                // The handler runs before Close, so subscribers can stop their work while the
                // dialog still exists.
                Cancel_Process_Event(this, e);
            }
            this.Close();
        }
    }
}
