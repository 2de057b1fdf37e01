/*
 * Hosts a ZedGraph chart that fills the control. Writing true to isChecked rescales the axes to
 * the current points and redraws; writing false does nothing.
 */
using System.Windows.Forms;

namespace DT_171H.Chart
{
    public partial class UserControl_Chart : UserControl
    {
        public UserControl_Chart()
        {
            InitializeComponent();
        }

        //setting it true refreshes the graph
        public bool isChecked
        {
            set
            {
                if (value)
                {
                    zedGraphControl_chart.AxisChange();
                    zedGraphControl_chart.Refresh();
                }
            }
        }
    }
}
