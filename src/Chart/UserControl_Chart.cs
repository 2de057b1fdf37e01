using System.Windows.Forms;

namespace DT_171H.Chart
{
    public partial class UserControl_Chart : UserControl
    {
        public UserControl_Chart()
        {
            InitializeComponent();
        }

        private bool ischecked;
        //setting it true refreshes the graph
        public bool isChecked
        {
            get
            {
                return ischecked;
            }
            set
            {
                ischecked = value;
                if (value)
                {
                    zedGraphControl_chart.AxisChange();
                    zedGraphControl_chart.Refresh();
                }
            }
        }
    }
}
