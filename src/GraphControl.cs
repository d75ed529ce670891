/*
 * Builds the concrete graph: one chart area, one legend and one column series per palette color,
 * named Series1, Series2 and so on in palette order, docked to fill the control and returned by
 * the chart override.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Dundas.Charting.WinControl;

namespace Charthostbase
{
    // le controle graph concret : un chart Dundas avec une serie par couleur ixrera
    [Guid("8E281150-2E18-4460-B671-35A9BC9F8DE4"), ComVisible(true),
    ProgId("Charthost.GraphControl")]
    public class GraphControl : BaseGraphControl
    {
        private Dundas.Charting.WinControl.Chart chart1;

        // le chart cree par le designer
        protected override Dundas.Charting.WinControl.Chart chart
        {
            get
            {
                return chart1;
            }
        }

        // code lie au designer
        protected override void InitializeComponent()
        {
            this.chart1 = new Dundas.Charting.WinControl.Chart();
            this.chart1.ChartAreas.Add(new ChartArea { Name = "Default" });
            this.chart1.Legends.Add(new Legend { Name = "Default" });
            foreach (Color c in CouleurIxrera.Palette)
            {
                this.chart1.Series.Add(new Series { Name = "Series" + (this.chart1.Series.Count + 1), Type = SeriesChartType.Column, Color = c });
            }
            this.chart1.Dock = DockStyle.Fill;
            this.Controls.Add(this.chart1);
        }
    }
}
