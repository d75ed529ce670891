using System;
using System.Drawing;
using Dundas.Gauges.WinControl;

namespace Charthostbase
{
	// Delegate definition for 'GaugeEventLButtonUp'
	// Used for packaging 'OnLButtonUp' events to JScript client
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void GaugeEventLButtonUp();


	// Delegate definition for 'GaugeEventRButtonUp'
	// Used for packaging 'OnRButtonUp' events to JScript client
	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void GaugeEventRButtonUp();

	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void GraphEventLButtonUp(int pointIndex, string lbl, string val, string serie);

	[System.Runtime.InteropServices.ComVisible(false)]
	public delegate void GraphEventRButtonUp(int pointIndex, string lbl, string val, string serie);

	/// <summary>
	/// The ProgId and Guid identify this class to COM. Derived classes supply the container and
	/// designer setup.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.ProgId("Charthost.BaseGaugeControl")]
	[System.Runtime.InteropServices.Guid("06534BDA-A8BA-4559-BBC7-67ABD181B1B1")]
	public class BaseGaugeControl : System.Windows.Forms.UserControl, IObjectSafety
	{
		#region In GUI annotation

		/// <summary>
		/// This stays null unless a derived InitializeComponent fills it, which is why Dispose
		/// checks for null.
		/// </summary>
		private System.ComponentModel.Container components;
		#endregion

		#region IObjectSafety implementation

		private const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;
		private const int INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002;
		private const int S_OK = 0;
		// options demandées par l'hôte (une page web demande untrusted caller)
		private int safetyOptions = 0;

		#endregion

		#region Events
		[System.ComponentModel.Category("Action")]
		public event GaugeEventLButtonUp LButtonUp;


		// Generates the 'RButtonUp' event for the control
		[System.ComponentModel.Category("Action")]
		public event GaugeEventRButtonUp RButtonUp;
		#endregion

		#region Constructor et destructor

		public BaseGaugeControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// With the base null container the first line throws. The catch lets construction
			// finish, but the MouseUp handler is then never attached.
			try
			{
				gaugeContainer.NumericIndicators[0].Visible = false;   // affichage numérique
				gaugeContainer.StateIndicators[0].Visible = false;     // icone stat

				// je capture event mouseup pour traduire en LButtonUp et RButtonUP
				this.gaugeContainer.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gauge_MouseUp);

			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				if( components != null ) {
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}
		#endregion

		#region Property

		/// <summary>
		/// The base getter returns null, so every method that touches the container throws
		/// NullReferenceException unless a derived class overrides this property.
		/// </summary>
		protected virtual GaugeContainer gaugeContainer
		{
			get
			{
				return null;
			}
		}

		protected bool keyCodeSet
		{
			get
			{
				return BaseGraphControl.sKeyCodeSet;
			}
		}
		#endregion

		#region InitializeComponent

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		protected virtual void InitializeComponent()
		{
		}
		#endregion

		#region Méthodes COM visible

		public void SetProp(String propName, String propValue)
		{
			// Only "keycode" is recognised, with a case-sensitive match, and other names are
			// ignored.
			if (propName == "keycode")
				BaseGraphControl.SetKeyCode(propValue);
		}


		public void SaveAsImage(String fileName, String format, int compression)
		{
			GaugeImageFormat lFormat;

			// appelé par une page web : l'image reste dans le dossier temporaire
			if ((safetyOptions & INTERFACESAFE_FOR_UNTRUSTED_CALLER) != 0)
				fileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetFileName(fileName));

			// Matching ignores case. Any unknown extension falls back to Bmp, and a null format
			// throws here.
			switch (format.ToLower())
			{
				case "jpeg":
				case "jpg":
					lFormat = GaugeImageFormat.Jpeg;
					break;
				case "png":
					lFormat = GaugeImageFormat.Png;
					break;
				case "tif":
				case "tiff":
					lFormat = GaugeImageFormat.Tiff;
					break;
				case "gif":
					lFormat = GaugeImageFormat.Gif;
					break;
				case "emf":
					lFormat = GaugeImageFormat.Emf;
					break;
				default:
					lFormat = GaugeImageFormat.Bmp;
					break;
			}
			try
			{
				this.gaugeContainer.SaveAsImage(fileName, lFormat, compression);
			}
			catch (Exception)
			{
				throw;
			}
		}
			
		public void SetTitle(String title)
		{
			gaugeContainer.Labels[0].Text = title;
		}

		public void SetTooltip(String text)
		{
			gaugeContainer.CircularGauges[0].ToolTip = text;
		}

		public void SetStateIndicatorState(String indicColor)  
		{
			StateIndicator lInd = gaugeContainer.StateIndicators[0];
			// The constructor hides this indicator, so the first state set makes it visible.
			if (! lInd.Visible)
				lInd.Visible = true;

			// The comparison is case-sensitive, and anything but "green" or "red" gives grey.
			switch (indicColor)
			{
				case "green":
					lInd.FillColor = Color.LawnGreen;
					lInd.FillGradientEndColor = Color.DarkGreen;
					break;
				case "red":
					lInd.FillColor = Color.Red;
					lInd.FillGradientEndColor = Color.DarkRed;
					break;
				default:
					lInd.FillColor = Color.WhiteSmoke;
					lInd.FillGradientEndColor = Color.DarkGray;
					break;
			}
		}

		public void ClearRanges()
		{
			gaugeContainer.CircularGauges[0].Ranges.Clear();
		}

		public void AddRange(int startValue, int endValue, int rgbColor)
		{
			// Color.FromArgb(int) reads alpha from the top byte, so a plain 0xRRGGBB value would
			// be fully transparent. Forcing alpha 255 makes 0x00FF0000 an opaque red.
			Color lColor      = Color.FromArgb(255, Color.FromArgb(rgbColor));
			CircularRange rng = new CircularRange();

			rng.BorderColor = Color.Transparent;
			rng.DistanceFromScale = 22f;
			rng.FillColor = lColor;
			rng.FillGradientType = RangeGradientType.None;
			rng.StartWidth = 10f;
			rng.EndWidth = 10f;
			gaugeContainer.CircularGauges[0].Ranges.Add(rng);
			rng.StartValue = startValue;
			rng.EndValue = endValue;


			// Adding a range hides the state indicator, and SetStateIndicatorState shows it again.
			gaugeContainer.StateIndicators[0].Visible = false;
		}

		public void SetScale(double scaleMin, double scaleMax)
		{
            // Gauge and scale are found here by the name "Default", while other methods use index
            // 0.
            CircularGauge lGauge = gaugeContainer.CircularGauges["Default"];
            CircularScale lScale = lGauge.Scales["Default"];

			lScale.Minimum = scaleMin;
			lScale.Maximum = scaleMax;
		}

		public void SetInterval(double scaleInterval, double scaleIntervalOffset)
		{
			CircularScale lScale = gaugeContainer.CircularGauges["Default"].Scales["Default"];

			lScale.Interval = scaleInterval;
			lScale.IntervalOffset = scaleIntervalOffset;
		}

		public void SetLabelFormat(String format)
		{
			gaugeContainer.CircularGauges["Default"].Scales["Default"].LabelStyle.FormatString = format;
		}

		public void SetValue(double val)
		{
			// The flag is a static on BaseGraphControl, so one SetProp("keycode", ...) call covers
			// every control in the process.
			if (!keyCodeSet)
				throw new Exception("Licence Dundas non enregistrée");
            gaugeContainer.CircularGauges["Default"].Pointers["Default"].Value = val;
		}

		public void SetIndicatorValue(double val)
		{
            NumericIndicator lInd = gaugeContainer.NumericIndicators[0];

			// The constructor hides this indicator, so the first value set makes it visible.
			if (! lInd.Visible)
				lInd.Visible = true;

			gaugeContainer.NumericIndicators[0].Value = val;		
		}

		public void SetIndicatorFormat(String mask)
		{
			NumericIndicator lInd = gaugeContainer.NumericIndicators[0];
			lInd.FormatString = mask;
		}

		public void SetBackColor(int red, int green, int blue)
		{
			// A red value of -1 means transparent and green and blue are then ignored. Other
			// values must be 0–255 or FromArgb throws ArgumentException.
			if (red == -1)
				this.gaugeContainer.BackColor = System.Drawing.Color.Transparent;
			else
				this.gaugeContainer.BackColor = Color.FromArgb(255, Color.FromArgb(red, green, blue));
		}

		public void Suspend_Layout()
		{
			this.gaugeContainer.SuspendLayout();
		}

		public void Resume_Layout(int force)
		{
			// COM callers pass an int, and any nonzero value means true.
			this.gaugeContainer.ResumeLayout(force!=0);
		}

		/// <summary>
		/// Fixe dimensions du graphe
		/// </summary>
		public void SetPosition(int x, int y, int width, int height)
		{
			this.gaugeContainer.CircularGauges[0].Location.X = x;
			this.gaugeContainer.CircularGauges[0].Location.Y = y;
			// A zero width or height keeps the current size, but the location is always applied.
			if (width != 0)
				this.gaugeContainer.CircularGauges[0].Size.Width = width;
			if (height != 0)
				this.gaugeContainer.CircularGauges[0].Size.Height = height;
		}

		#endregion

		#region Méthodes protégées

		/// <summary>
		/// Fires the LButtonUp event for the control
		/// </summary>
		protected virtual void OnLButtonUp()
		{
			if (this.LButtonUp != null)
				this.LButtonUp();
		}

		/// <summary>
		/// Fires the RButtonUp event for the control
		/// </summary>
		protected virtual void OnRButtonUp()
		{
			if (this.RButtonUp != null)
				this.RButtonUp();
		}
		#endregion

		protected virtual void gauge_MouseUp(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Any button other than right, including middle, raises LButtonUp.
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
				OnRButtonUp();
			else 
				OnLButtonUp();
		}


		#region Member IObjectSafety
		int IObjectSafety.GetInterfaceSafetyOptions(ref System.Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions)
		{
			// Both options are always reported as supported and enabled, whatever riid is asked
			// about.
			pdwSupportedOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;    // 0x00000003
			pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;
			return S_OK;
		}

		int IObjectSafety.SetInterfaceSafetyOptions(ref System.Guid riid, int dwOptionSetMask, int dwEnabledOptions)
		{
			// Only the bits named in dwOptionSetMask change, and the others keep their value. For
			// example, with safetyOptions 0, mask 3 and enabled 1, the result is 1, so SaveAsImage
			// then confines files to the temp folder.
			safetyOptions = (safetyOptions & ~dwOptionSetMask) | (dwEnabledOptions & dwOptionSetMask);
			return S_OK;
		}
		#endregion

		#region Enregistrement COM visible

		/// <summary>
		/// Ajoute le composant .NET au registre COM
		/// composants doté de l'attribut cominterop('visible') sont visibles depuis Win32 et COM
		/// La DLL doit être déclarée Cominterop au niveau de la conf Visual Studio
		/// </summary>
		[System.Runtime.InteropServices.ComRegisterFunction()]
		public static void RegisterClass(string key)
		{
			// Read the contents of the ProgId registry key
			Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(
				new System.Text.StringBuilder(key).Replace(@"HKEY_CLASSES_ROOT\", "").ToString(),true);
          
			//  Create a 'Control' subkey under the CLSID registry key
			k.CreateSubKey("Control").Close();
          
			//  Save the name and path of the custom library
            Microsoft.Win32.RegistryKey k2 = k.OpenSubKey("InprocServer32", true);
            // CodeBase lets COM load the assembly from its file path.
            k2.SetValue("CodeBase", System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
			k2.Close();
			k.Close();
		}

		/// <summary>
		/// Retire le composant .NET du registre COM
		/// </summary>
		[System.Runtime.InteropServices.ComUnregisterFunction()]
		public static void UnregisterClass(string key)
		{
			// Read the contents of the ProgId registry key
			Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(
				new System.Text.StringBuilder(key).Replace(@"HKEY_CLASSES_ROOT\", "").ToString(), true);

			//  Delete the 'Control' subkey under the CLSID registry key
			k.DeleteSubKey("Control", false);
          
			//  Delete the name and path of the custom library
            Microsoft.Win32.RegistryKey k2 = k.OpenSubKey("InprocServer32", true);
            // The key may be missing if registration never completed.
            if (k2 != null)
            {
                k2.DeleteValue("CodeBase", false);
                k2.Close();
            }
            k.Close();
		}
		#endregion

		#region Font ixrera
		/// <summary>
		/// A new Font is returned on each call, and the caller owns its disposal.
		/// </summary>
		public Font FontIxrera()
		{
			return new Font("Microsoft Sans Serif", 10, FontStyle.Regular);
		}
		#endregion
	}
}
