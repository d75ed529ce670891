using Dundas.Gauges.WinControl;

namespace Charthostbase
{
	// Le contrôle gauge concret : un cadran Dundas et ses indicateurs
	[System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.ProgId("Charthost.GaugeControl")]
	[System.Runtime.InteropServices.Guid("6A47433A-694B-41DF-9542-60A78CC610AF")]
	public class GaugeControl : BaseGaugeControl
	{
		private GaugeContainer gaugeContainer1;

		#region Property

		protected override GaugeContainer gaugeContainer
		{
			get
			{
				return gaugeContainer1;
			}
		}
		#endregion

		#region InitializeComponent

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		protected override void InitializeComponent()
		{
			CircularGauge circularGauge1 = new CircularGauge();
			circularGauge1.Name = "Default";
			circularGauge1.Scales.Add(new CircularScale { Name = "Default" });
			circularGauge1.Pointers.Add(new CircularPointer { Name = "Default" });
			this.gaugeContainer1 = new GaugeContainer();
			this.gaugeContainer1.CircularGauges.Add(circularGauge1);
			this.gaugeContainer1.Labels.Add(new GaugeLabel());
			this.gaugeContainer1.NumericIndicators.Add(new NumericIndicator());
			this.gaugeContainer1.StateIndicators.Add(new StateIndicator());
			this.gaugeContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Controls.Add(this.gaugeContainer1);
		}
		#endregion
	}
}
