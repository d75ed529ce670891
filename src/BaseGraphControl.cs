/*
 * Wraps a Dundas chart in a COM-visible Windows Forms user control and exposes it through flat
 * methods that take only ints, doubles and strings, for COM or ActiveX hosts. Derived controls
 * supply the chart by overriding the chart property, and every chart method in this class acts on
 * whatever that property returns. Methods that load data (AddValue, SetXmlData, SetCsvData) first
 * check a static flag, which SetKeyValue sets when it gets the expected code; SetKeyCode can
 * replace that code, and both are shared by every instance in the process. Mouse-up clicks on the
 * chart are hit-tested and raised as LButtonUp or RButtonUp with the point's details. The host's
 * IObjectSafety options are recorded, and when the untrusted-caller bit is on, SaveAsImage writes
 * only into the temp folder.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using Microsoft.Win32;

namespace Charthostbase
{
    // la classe de base des controles graph. valable Dundas
    [Guid("854AFB32-DAD2-48d1-89CD-D13C88B551AC"), ComVisible(true),
    ProgId("Charthost.BaseGraphControl")]
    public class BaseGraphControl : System.Windows.Forms.UserControl,
    IObjectSafety
    {
        // delegate utilise pour les events
        [Category("Action")]
        public event GraphEventLButtonUp LButtonUp;
        /// <summary>
        /// Raised by chart_MouseUp for a right-button release; outside a data point it gets -1 and
        /// empty strings.
        /// </summary>
        [Category("Action")]
        public event GraphEventRButtonUp RButtonUp;

        // cle de static code
        public static string sPrKeyCode = "{6E200CB4-376B-45d5-AE36-40EF3B06859F}";
        /// <summary>
        /// Not read by any method shown here.
        /// </summary>
        public const string sPrKeyValName = "keycodeCLSID";
        /// <summary>
        /// Property name that SetProp routes to SetKeyValue; the comparison is exact and
        /// case-sensitive.
        /// </summary>
        public const string sPrKeyPropName = "keycode";
        // static code entre par l'utilisateur ?
        public static bool sKeyCodeSet = false;

        // pour le object safety qui est genante pour le co-existence des assemblyes
        private const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;
        /// <summary>
        /// Bit flags that are combined with OR; SaveAsImage tests the untrusted-caller bit in
        /// safetyOptions.
        /// </summary>
        private const int INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002;
        private const int S_OK = 0;
        // options demandees par l'hote (une page web demande untrusted caller)
        private int safetyOptions = 0;

        /// <summary>
        /// Dispose releases this container when it is non-null.
        /// </summary>
        private System.ComponentModel.Container components;

        public BaseGraphControl()
        {
            // Virtual call made from the base constructor, so a derived override runs before the
            // derived constructor's body.
            InitializeComponent();
            // ret to detect mouse up events
			try 
            {
                // Goes through the virtual chart property; on the base class that returns null, so
                // this throws, the catch below takes it, and the control is built without mouse-up
                // events.
                this.chart.MouseUp += new System.Windows.Forms.MouseEventHandler(this.chart_MouseUp);
            } 
            catch ( Exception ex ) 
            {
                // The exception is dropped; the string is built and discarded.
                ex.ToString();
            }
        }

        // post par le designer : j'ai vire a l'arrache les trucs COM inutiles
        protected override void Dispose( bool disposing )
        {
            // The disposing check keeps managed components from being touched when called from a
            // finalizer.
            if(disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // propriete pour la commodite d'ecriture
        protected virtual Dundas.Charting.WinControl.Chart chart
        {
            get
            {
                // Derived controls override this to return their chart; in the base it is null, so
                // every method below that uses chart needs that override.
                return null;
            }
        }

        // propriete pour la commodite d'ecriture
        protected bool keyCodeSet
        {
            get
            {
                // Reads the static flag, so one successful SetKeyValue call unlocks data loading
                // for every instance.
                return sKeyCodeSet;
            }
        }

        // code lie au designer 
		protected virtual void InitializeComponent()
		{
        }

        // la methode appellee par l'exe autre que dll
        public virtual void SetProp(string propName, string propValue)
        {
            // Only the licence property name is handled here; derived classes can override SetProp
            // for other names, and any other name does nothing in the base.
            if (propName == sPrKeyPropName)
            {
                SetKeyValue(propValue);
            }
        }

        // sauvegarde sous jpeg, png ou tif
        public void SaveAsImage(string fileName, string format, int compression)
        {
            // Filled by the switch below; its default branch means the variable is always set.
            ChartImageFormat i;

            // appele par une page web : l'image reste dans le dossier temporaire
            if ((safetyOptions & INTERFACESAFE_FOR_UNTRUSTED_CALLER) != 0)
            {
                // Keeps only the file name and puts it under the temp folder, so for example
                // "charts\\a.png" becomes "<temp>\\a.png" and any folder part from the caller is
                // dropped.
                fileName = Path.Combine(Path.GetTempPath(), Path.GetFileName(fileName));
            }

            // Matching is case-insensitive, so "PNG" and "png" both give Png; a null format throws
            // here.
            switch(format.ToLower())
            {
                case "jpeg":
                case "jpg":
                    i = ChartImageFormat.Jpeg;
                    break;
                case "png":
                    i = ChartImageFormat.Png;
                    break;
                case "tif":
                case "tiff":
                    i = ChartImageFormat.Tiff;
                    break;
                case "gif":
                    i = ChartImageFormat.Gif;
                    break;
                case "emf":
                    i = ChartImageFormat.Emf;
                    break;
                // Any unrecognised format, including "bmp" or an empty string, falls back to Bmp
                // rather than failing.
                default:
                    i = ChartImageFormat.Bmp;
                    break;
            }
            try
            {
                // The chart writes the file; I/O and path errors come back to the caller.
                this.chart.SaveAsImage(fileName, i);
            } 
            catch ( Exception ) 
            {
                throw;
            }
        }

        // position de l'area 
        public void SetPosition(int x, int y, int width, int height)
        {
            // Acts on the first chart area by index, while the axis methods below look the area up
            // by the name "Default".
            this.chart.ChartAreas[0].Position.X = x;
            this.chart.ChartAreas[0].Position.Y = y;
            // A zero width or height leaves the current size as it is, but X and Y are always
            // written; for example (10, 20, 0, 50) moves the area and changes only its height.
            if (width != 0)
            {
                this.chart.ChartAreas[0].Position.Width = width;
            }
            if (height != 0)
            {
                this.chart.ChartAreas[0].Position.Height = height;
            }
        }

        // position de la legende
        public void SetLegendsPosition(int x, int y, int width, int height)
        {
            // Same rules as SetPosition, applied to the first legend: X and Y always set, zero
            // width or height left unchanged.
            this.chart.Legends[0].Position.X = x;
            this.chart.Legends[0].Position.Y = y;
            if (width != 0)
            {
                this.chart.Legends[0].Position.Width = width;
            }
            if (height != 0)
            {
                this.chart.Legends[0].Position.Height = height;
            }
        }

        // trivial
        public void SetBackColor(int red, int green, int blue)
        {
            // A red of -1 means transparent, and green and blue are then ignored.
            if (red == -1)
            {
                this.chart.BackColor = Color.Transparent;
            }
            else
            {
                // FromArgb(r, g, b) throws for components outside 0 to 255; the outer call forces
                // alpha 255 so the colour is opaque.
                this.chart.BackColor = (Color.FromArgb(255, Color.FromArgb(red, green, blue)));
            }
        }

        // definit le formatage des labels des axes en X ou Y
        public void SetAxeFormat(string xy, string format)
        {
            // The axis name is case-sensitive here ("x" is rejected), unlike SetAxeLimit, which
            // upper-cases it first.
            if (xy != "X" && xy != "Y")
            {
                throw(new System.Exception("invalid parameter xy : should be 'X' or 'Y'"));
            }
            (xy == "X" ? this.chart.ChartAreas["Default"].AxisX : this.chart.ChartAreas["Default"].AxisY).LabelStyle.Format = format;
        }

        // moche et pour l'instant inutile
        public void SetSerieColor(int serieIndex, int red, int green, int blue)
        {
            // FromArgb with three components gives an opaque colour; the index goes straight to
            // the series collection, so an out-of-range index throws.
            this.chart.Series[serieIndex].Color = Color.FromArgb(red, green, blue);
        }

        // moche et pour l'instant inutile
        public void SetSerieColor2(int serieIndex, int alpha, int red, int green, int blue)
        {
            // Same as SetSerieColor but with an explicit alpha from 0 (clear) to 255 (opaque).
            this.chart.Series[serieIndex].Color = Color.FromArgb(alpha, red, green, blue);
        }

        // bordure d'une serie
        public void SetSerieBorder(int serieIndex, int width, int red, int green, int blue)
        {
            // Width and colour are set together; the colour is always opaque.
            this.chart.Series[serieIndex].BorderWidth = width;
            this.chart.Series[serieIndex].BorderColor = Color.FromArgb(red, green, blue);
        }

        // couleur d'un point de la serie. appeler SetSerieAttribute avec pointcolor
        // et donc inutile
        public void SetBarColor(int serieIndex, int barIndex, int red, int green, int blue)
        {
            try
            {
                // Note the parameter order of SetBarColor2 below, where alpha comes before
                // barIndex.
                this.chart.Series[serieIndex].Points[barIndex].Color = Color.FromArgb(red, green, blue);
            }
            catch ( Exception ex ) 
            {
                // Any error, such as a series or point index out of range, is discarded, so the
                // call fails without a message.
                ex.ToString();
            }
        }

        // couleur d'un point de la serie. appeler SetSerieAttribute avec pointcolor
        // et donc inutile
        public void SetBarColor2(int serieIndex, int alpha, int barIndex, int red, int green, int blue)
        {
            try
            {
                // Same as SetBarColor with an explicit alpha; errors are discarded the same way.
                this.chart.Series[serieIndex].Points[barIndex].Color = Color.FromArgb(alpha, red, green, blue);
            }
            catch ( Exception ex ) 
            {
                ex.ToString();
            }
        }

        // renommer serie
        public void RenameSerie(string oldName, string newName)
        {
            // Renames only when the old name exists and the new one is not already taken (a
            // negative index means absent); otherwise the call does nothing.
            if (this.chart.Series.GetIndex(oldName) >= 0 && this.chart.Series.GetIndex(newName) < 0)
            {
                this.chart.Series[oldName].Name = newName;
            }
        }

        // set le type de serie
        public void SetSerieChartType(int serieIndex, string chartType)
        {
            SeriesChartType t;

            // Case-insensitive lookup from a type name to the chart's series type enum.
            switch(chartType.ToLower())
            {
                case "point":
                    t = SeriesChartType.Point;
                    break;
                case "bubble":
                    t = SeriesChartType.Bubble;
                    break;
                case "line":
                    t = SeriesChartType.Line;
                    break;
                case "spline":
                    t = SeriesChartType.Spline;
                    break;
                case "stepline":
                    t = SeriesChartType.StepLine;
                    break;
                case "bar":
                    t = SeriesChartType.Bar;
                    break;
                case "stackedbar":
                    t = SeriesChartType.StackedBar;
                    break;
                case "stackedbar100":
                    t = SeriesChartType.StackedBar100;
                    break;
                case "column":
                    t = SeriesChartType.Column;
                    break;
                case "stackedcolumn":
                    t = SeriesChartType.StackedColumn;
                    break;
                case "stackedcolumn100":
                    t = SeriesChartType.StackedColumn100;
                    break;
                case "area":
                    t = SeriesChartType.Area;
                    break;
                case "splinearea":
                    t = SeriesChartType.SplineArea;
                    break;
                case "stackedarea":
                    t = SeriesChartType.StackedArea;
                    break;
                case "stackedarea100":
                    t = SeriesChartType.StackedArea100;
                    break;
                case "pie":
                    t = SeriesChartType.Pie;
                    break;
                case "doughnut":
                    t = SeriesChartType.Doughnut;
                    break;
                case "stock":
                    t = SeriesChartType.Stock;
                    break;
                case "candlestick":
                    t = SeriesChartType.CandleStick;
                    break;
                default:
                    // Any unknown name gives Column, so a misspelt type still produces a column
                    // chart.
                    t = SeriesChartType.Column;
                    break;
            }
            // Only the upper bound is checked: an index at or past Count is ignored, while a
            // negative index reaches the indexer.
            if (serieIndex < this.chart.Series.Count)
            {
                this.chart.Series[serieIndex].Type = t;
            }
        }

        // tout
        public void SetSerieAttribute(int serieIndex, string name, string value)
        {
            // Writes a named custom attribute on the series through its string indexer; name and
            // value are passed through unchecked.
            this.chart.Series[serieIndex][name] = value;
            // Whatever the attribute name, a value of "Cylinder" also sets the series border width
            // to 0.
            if (value == "Cylinder")
            {
                this.chart.Series[serieIndex].BorderWidth = 0;
            }
        }

        // curseur en x
        public void SetCursorX(int position, int lineWidth, int lineStyle, int red, int green, int blue)
        {
            // Uses the X cursor of the area named "Default".
            Dundas.Charting.WinControl.Cursor c= this.chart.ChartAreas["Default"].CursorX;
            c.LineWidth = lineWidth;
            // The integer is cast directly to the dash style enum, so the caller must use that
            // enum's numeric values.
            c.LineStyle = (ChartDashStyle)lineStyle;
            c.LineColor = Color.FromArgb(red, green, blue);
            c.SetCursorPosition(position);
        }
        
        // montrer / cacher legende
        public virtual void DisplayLegend(int show, int style, int tableStyle, int docking, int alignment, int inside)
        {
            Legend l = this.chart.Legends["Default"];

            // Only show is read here: 0 hides the legend and any other value shows it.
            if (show == 0)
            {
                l.Enabled = false;
            }
            else
            {
                l.Enabled = true;
            }
        }

        // 3D pour cote arrash
        public void Enable3D(int yesno)
        {
            ChartArea3DStyle s;
            // Casts the first chart area to its 3D type to reach the 3D style; any non-zero yesno
            // turns 3D on.
            s = ((ChartArea3D) this.chart.ChartAreas[0]).Area3DStyle;
            s.Enable3D = (yesno != 0);
        }

        // remet le tout a zero
        public void ClearValues()
        {
            // Removes the data points but keeps each series with its type, colours and attributes,
            // ready for new AddValue calls.
            foreach(Series s in this.chart.Series)
            {
                s.Points.Clear();
            }
        }

        // a appeler pour chaque valeur
        public virtual void AddValue(int serie, string label, double value)
        {
            // Data loading needs the licence flag, set through SetProp or SetKeyValue; until then
            // this throws.
            if (!keyCodeSet)
            {
                throw new Exception("Licence Dundas non enregistrée");
            }
            DataPoint d = new DataPoint();
            // The same label serves as both the X axis label and the legend text of the point.
            d.AxisLabel = label;
            d.LegendText = label;
            // Only the first Y value is set, so series types that need several Y values per point
            // get just one.
            d.YValues[0] = value;
            this.chart.Series[serie].Points.Add(d);
        }

        // enleve une serie
        public void RemoveSerie(int serieIndex)
        {
            // A Count or higher index is ignored; removing a series shifts the indexes of the
            // later ones down by one.
            if (serieIndex < this.chart.Series.Count)
            {
                this.chart.Series.RemoveAt(serieIndex);
            }
        }

        // tout pare X ou Y
        public virtual void SetAxisIntervals(string xy, double interval, int intervalType, double intervalOffset, int intervalOffsetType)
        {
            // Case-sensitive axis check, as in SetAxeFormat.
            if (xy != "X" && xy != "Y")
            {
                throw(new System.Exception("invalid parameter xy : should be 'X' or 'Y'"));
            }
            // Axis of the "Default" area picked by the xy argument.
            Axis a = (xy == "X" ? this.chart.ChartAreas["Default"].AxisX : this.chart.ChartAreas["Default"].AxisY);

            // il ne faut pas se faire d'illusion : avec les SetProp multiples 
            // on met des valeurs par defaut (type DateTime)
            if (interval >= 0.0)
            {
                // A negative argument leaves that setting unchanged, so hosts can pass -1 for
                // values they don't want to change.
                a.LabelStyle.Interval = interval;
            }
            if (intervalType >= 0)
            {
                // The integer is cast to the date-time interval type enum by its numeric value.
                a.LabelStyle.IntervalType = (DateTimeIntervalType)intervalType;
            }
            if (intervalOffset >= 0.0)
            {
                a.LabelStyle.IntervalOffset = intervalOffset;
            }
            if (intervalOffsetType >= 0)
            {
                a.LabelStyle.IntervalOffsetType = (DateTimeIntervalType)intervalOffsetType;
            }
        }

        // bindage avec data table
        public virtual void SetXmlData(string xmldata, string xvaluename)
        {
            // Same licence check as AddValue.
            if (!keyCodeSet)
            {
                throw new Exception("Licence Dundas non enregistrée");
            }
            DataSet d = new DataSet();
            StringReader sr = new StringReader(xmldata);
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are ignored and no resolver is set, so the reader does not load DTDs or other
            // external resources.
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            d.ReadXml(XmlReader.Create(sr, settings));
            // Only the first table of the data set is used; XML that produces no table throws
            // here.
            DataView v = new DataView(d.Tables[0]);
            // All current series are removed before binding, so earlier series settings, tooltips
            // and data are lost.
            this.chart.Series.Clear();
            this.chart.DataBindTable(v, xvaluename);
        }

        // bindage avec du csv : noms des colonnes en premiere ligne, valeur X en premiere colonne
        public void SetCsvData(string csvdata)
        {
            if (!keyCodeSet)
            {
                throw new Exception("Licence Dundas non enregistrée");
            }
            DataTable t = new DataTable();
            // Splitting on both CR and LF with empty entries removed handles CRLF line ends and
            // skips blank lines; an empty string leaves no lines and lines[0] throws.
            string[] lines = csvdata.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            // The first line gives the column names, for example "Mois,A,B" makes three text
            // columns; a repeated name throws when the column is added.
            foreach (string name in lines[0].Split(','))
            {
                t.Columns.Add(name);
            }
            // Each later line becomes a row split on commas, with no quoting, so a comma inside a
            // value splits it into two fields.
            for (int i = 1; i < lines.Length; i++)
            {
                t.Rows.Add(lines[i].Split(','));
            }
            // As in SetXmlData, existing series are removed before the new binding.
            this.chart.Series.Clear();
            // The first column supplies the X values; with "Jan,1,2" under "Mois,A,B", Mois gives
            // X and A and B give the Y data.
            this.chart.DataBindTable(new DataView(t), t.Columns[0].ColumnName);
        }

        // a voir trivial
        public void Suspend_Layout()
        {
            this.chart.SuspendLayout();
        }

        // a voir trivial
        public void Resume_Layout(int force)
        {
            // Zero passes false to ResumeLayout and any other value passes true.
            this.chart.ResumeLayout(force == 0 ? false : true);
        }

        // info-bulle de toutes les series
        public void SetTooltip(string text)
        {
            // Applies only to series present now; series created later, for example by SetXmlData
            // or SetCsvData, get no tooltip, so call this after loading data.
            foreach (Series s in this.chart.Series)
            {
                s.ToolTip = text;
            }
        }

        // pour couper un axe en deux
        public void SetScaleBreak(int enabled)
        {
            // Only 1 turns the break on; any other value turns it off, and only the Y axis of the
            // "Default" area is affected.
            if (enabled == 1)
            {
                this.chart.ChartAreas["Default"].AxisY.ScaleBreakStyle.Enabled = true;
                this.chart.ChartAreas["Default"].AxisY.ScaleBreakStyle.BreakLineType = BreakLineType.Wave;
                this.chart.ChartAreas["Default"].AxisY.ScaleBreakStyle.Spacing = 2;
                this.chart.ChartAreas["Default"].AxisY.ScaleBreakStyle.LineWidth = 2;
                this.chart.ChartAreas["Default"].AxisY.ScaleBreakStyle.LineColor = Color.Red;
                this.chart.ChartAreas["Default"].AxisY.ScaleBreakStyle.CollapsibleSpaceThreshold = 25;
                this.chart.ChartAreas["Default"].AxisY.ScaleBreakStyle.StartFromZero = AutoBool.Auto;
            }
            else
            {
                this.chart.ChartAreas["Default"].AxisY.ScaleBreakStyle.Enabled = false;
            }
        }

        // pour commencer l'axe a 0
        public void SetStartFromZero(string xy, int val)
        {
            // A val of 1 means true and any other value false.
            if (xy != "X" && xy != "Y")
            {
                throw(new System.Exception("invalid parameter xy : should be 'X' or 'Y'"));
            }
            (xy == "X" ? this.chart.ChartAreas["Default"].AxisX : this.chart.ChartAreas["Default"].AxisY).StartFromZero = (val == 1 ? true : false);
        }

        // valeur de l'axe
        public void SetAxeLimit(string xy, string limit, double val)
        {
            // Axis and limit names are normalised, so "x" and "MIN" are accepted here.
            xy = xy.ToUpper();
            if (xy != "X" && xy != "Y")
            {
                throw(new System.Exception("Invalid parameter xy : should be 'X' or 'Y'"));
            }

            // Only "min" and "max" are accepted after lower-casing; anything else throws.
            limit = limit.ToLower();
            if (limit != "min" && limit != "max")
            {
                throw(new System.Exception("Invalid parameter limit : should be 'min' or 'max'"));
            }
            Axis a = (xy == "X" ? this.chart.ChartAreas["Default"].AxisX : this.chart.ChartAreas["Default"].AxisY);
            if (limit == "min")
            {
                a.Minimum = val;
            }
            else
            {
                a.Maximum = val;
            }
        }

        // afficher la valeur sur les barres
        public void SetShowLabelAsValue(int serie, int val)
        {
            // A val of 1 shows the values and any other value hides them; the series index is not
            // checked.
            this.chart.Series[serie].ShowLabelAsValue = (val == 1 ? true : false);
        }

        // bande de design pour separer les barres du fond d'ecran
        public void AddStripLine(string xy, double stripWidth, int stripWidthType, double interval, int intervalType, double intervalOffset, int intervalOffsetType, int red, int green, int blue)
        {
            if (xy != "X" && xy != "Y")
            {
                throw(new System.Exception("invalid parameter xy : should be 'X' or 'Y'"));
            }
            // Every call adds a new strip line to the axis, so repeated calls build up strips; no
            // method shown here removes them.
            StripLine s = new StripLine();

            // il ne faut pas se faire d'illusion : avec les SetProp multiples 
            // on met des valeurs par defaut (type DateTime)
            if (interval >= 0.0)
            {
                // Negative values keep the strip's own defaults for interval, offset, width and
                // their types.
                s.Interval = interval;
            }
            if (intervalOffset >= 0.0)
            {
                s.IntervalOffset = intervalOffset;
            }
            if (stripWidth >= 0.0)
            {
                s.StripWidth = stripWidth;
            }
            if (stripWidthType >= 0)
            {
                s.StripWidthType = (DateTimeIntervalType)stripWidthType;
            }
            if (intervalType >= 0)
            {
                s.IntervalType = (DateTimeIntervalType)intervalType;
            }
            if (intervalOffsetType >= 0)
            {
                s.IntervalOffsetType = (DateTimeIntervalType)intervalOffsetType;
            }

            // couleur expression en hexa opaque
            // arbo changee mais couleur sur axeX (= YAxis !) inversee
            if (red != -1)
            {
                // A red of -1 keeps the default back colour; otherwise the colour is forced
                // opaque.
                s.BackColor = Color.FromArgb(255, Color.FromArgb(red, green, blue));
            }
            (xy == "X" ? this.chart.ChartAreas["Default"].AxisX : this.chart.ChartAreas["Default"].AxisY).StripLines.Add(s);
        }

        // permet d'afficher ou pas les grilles des axes + valeurs.
        // a appeler avec interval = 0 pour enlever
        public void SetGrid(string xy, int major, int lineStyle, 
            double interval, int intervalType, double intervalOffset, int intervalOffsetType, 
            int red, int green, int blue)
        {
            if (xy != "X" && xy != "Y")
            {
                throw(new System.Exception("invalid parameter xy : should be 'X' or 'Y'"));
            }
            Axis a = (xy == "X" ? this.chart.ChartAreas["Default"].AxisX : this.chart.ChartAreas["Default"].AxisY);
            // A major of 1 picks the major grid and any other value the minor grid.
            Grid g = (major == 1 ? a.MajorGrid : a.MinorGrid);

            // il ne faut pas se faire d'illusion : avec les SetProp multiples 
            // on met des valeurs par defaut (type DateTime)
            if (interval == 0.0)
            {
                // Exactly 0 disables the grid; any other value, even a negative one, enables it.
                g.Enabled = false;
            }
            else
            {
                g.Enabled = true;
            }
            // A negative interval enables the grid but keeps its current interval, for example -1
            // shows the grid with its existing spacing.
            if (interval >= 0.0)
            {
                g.Interval = interval;
            }
            if (intervalOffset >= 0.0)
            {
                g.IntervalOffset = intervalOffset;
            }
            if (intervalType >= 0)
            {
                g.IntervalType = (DateTimeIntervalType)intervalType;
            }
            if (intervalOffsetType >= 0)
            {
                g.IntervalOffsetType = (DateTimeIntervalType)intervalOffsetType;
            }

            // couleur expression en hexa opaque
            if (red != -1)
            {
                g.LineColor = Color.FromArgb(255, Color.FromArgb(red, green, blue));
            }
            // A lineStyle of -1 leaves the style unchanged; other values are cast to the dash
            // style enum by number.
            if (lineStyle != -1)
            {
                g.LineStyle = (ChartDashStyle)lineStyle;
            }
        }

        /// <summary>
        /// Raises LButtonUp only when a handler is attached; the arguments are point index, axis
        /// label, first Y value and series name.
        /// </summary>
        protected virtual void OnLButtonUp( int col, string lbl, string val, string serie )
        {
            // With no subscribers the event field is null, and this check avoids calling it.
            if (LButtonUp != null)
            {
                LButtonUp(col, lbl, val, serie);
            }
        }
        protected virtual void OnRButtonUp( int col, string lbl, string val, string serie )
        {
            if (RButtonUp != null)
            {
                RButtonUp(col, lbl, val, serie);
            }
        }

		/// <summary>
		/// Hooked to the chart's MouseUp in the constructor; derived classes can override it.
		/// </summary>
		protected virtual void chart_MouseUp(object sender, MouseEventArgs e)
		{
			// Finds which chart element lies under the release point.
			HitTestResult h = this.chart.HitTest(e.X, e.Y);
			if ( h.ChartElementType == ChartElementType.DataPoint ) 
			{
				// The hit object is cast to a data point only after the element type says it is
				// one.
				DataPoint d = ( DataPoint ) h.Object;
				string lbl = d.AxisLabel;
				// The first Y value is turned into a string using the current culture's number
				// format.
				string val = d.YValues[0].ToString();
				// Only the right button raises RButtonUp; left, middle and any other button all
				// raise LButtonUp.
				if ( e.Button == MouseButtons.Right ) 
				{
                    this.OnRButtonUp(h.PointIndex, lbl, val, h.Series.Name);
				}
				else
				{
                    this.OnLButtonUp(h.PointIndex, lbl, val, h.Series.Name);
				}
			} 
			else 
			{
				// A click away from any data point sends -1 and empty strings, so handlers can
				// tell a miss from a point.
				if ( e.Button == MouseButtons.Right ) 
				{
                    this.OnRButtonUp(-1, "", "", "");
				} 
				else 
				{
                    this.OnLButtonUp(-1, "", "", "");
				}
			}
		}

        // appel depuis cpp pour fixer le cle de licence
        public static void SetKeyCode(string keyValue)
        {
            // An empty value is ignored and keeps the current code; the new code is static and
            // applies to every instance from then on.
            if (keyValue.Length > 0)
            {
                sPrKeyCode = keyValue;
            }
        }

        // appel depuis cpp pour trigger : necessaire en ocx
        public static void SetKeyValue(string propValue)
        {
            // Exact, case-sensitive match against the current code; call SetKeyCode first if the
            // code is replaced, because a value checked earlier is not checked again.
            if (propValue == sPrKeyCode)
            {
                // Only set to true here; no method shown resets it to false.
                sKeyCodeSet = true;
            }
        }

        // suite a l'implementation d'un interface bizarre et inutile
        int IObjectSafety.GetInterfaceSafetyOptions( ref Guid riid, out int pdwSupportedOptions,
            out int pdwEnabledOptions)
        {
            // Reports both options as supported and already enabled, whatever interface riid
            // names.
            pdwSupportedOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;
            pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_CALLER | INTERFACESAFE_FOR_UNTRUSTED_DATA;
            return S_OK;
        }

        /// <summary>
        /// Records which safety options the host turns on; SaveAsImage reads the result.
        /// </summary>
        int IObjectSafety.SetInterfaceSafetyOptions( ref Guid riid, int dwOptionSetMask, int dwEnabledOptions)
        {
            // Bits inside the mask are taken from dwEnabledOptions and bits outside it are kept;
            // for example from 0 with mask 1 and enabled 1 the result is 1, which makes
            // SaveAsImage write to the temp folder.
            safetyOptions = (safetyOptions & ~dwOptionSetMask) | (dwEnabledOptions & dwOptionSetMask);
            return S_OK;
        }

        // crer le CLSID
        [ComRegisterFunction()]
        public static void RegisterClass( string key )
        {
            // Registration passes the full key path starting with the HKEY_CLASSES_ROOT root name.
            StringBuilder locBuilder = new StringBuilder( key );
            // Removes the root prefix so that the rest can be opened under Registry.ClassesRoot.
            locBuilder.Replace("HKEY_CLASSES_ROOT\\", "");

            // Opens the key for writing; a missing key gives null and the next line throws,
            // failing registration.
            RegistryKey locKey = Registry.ClassesRoot.OpenSubKey(locBuilder.ToString(), true);
            // An empty "Control" subkey marks the class as a control for COM hosts.
            locKey.CreateSubKey("Control").Close();
            RegistryKey locSubKey = locKey.OpenSubKey("InprocServer32", true);
            // Stores the assembly location in InprocServer32 next to the values written by the
            // normal registration.
            locSubKey.SetValue("CodeBase", Assembly.GetExecutingAssembly().CodeBase); // pour memoire
            locSubKey.Close();
            locKey.Close();
        }

        // detruire le CLSID
        [ComUnregisterFunction()]
        public static void UnregisterClass( string key )
        {
            // Same prefix removal as RegisterClass.
            StringBuilder locBuilder = new StringBuilder( key );
            locBuilder.Replace("HKEY_CLASSES_ROOT\\", "");

            RegistryKey locKey = Registry.ClassesRoot.OpenSubKey(locBuilder.ToString(), true);
            // The false argument keeps this from throwing when the subkey is already gone.
            locKey.DeleteSubKey("Control", false);
            RegistryKey locSubKey = locKey.OpenSubKey("InprocServer32", true);
            // Also tolerates a missing value, so unregistering twice does not fail here.
            locSubKey.DeleteValue("CodeBase", false);
            locSubKey.Close();
            locKey.Close();
        }

        /// <summary>
        /// Returns a new Font on each call; the caller owns it and it is IDisposable.
        /// </summary>
        public System.Drawing.Font FontIxrera()
        {
            return  new System.Drawing.Font( "Microsoft Sans Serif", 
                10F, 
                System.Drawing.FontStyle.Regular);
        }

    }
    
    // couleur standard ixrera utilise dans les barres simples
    public static class CouleurIxrera
        {
            /// <summary>
            /// Palette of fixed colours; each property returns a fully opaque colour from three
            /// components.
            /// </summary>
            public static Color Bleu
            {
                get 
                {
                    return (Color.FromArgb(0, 156, 224));
                }
            }

            public static Color Orange
            {
                get 
                {
                    return (Color.FromArgb(243, 100, 48));
                }
            }

            public static Color Pomme
            {
                get 
                {
                    return (Color.FromArgb(117, 187, 67));
                }
            }

            public static Color Framboise
            {
                get 
                {
                    return (Color.FromArgb(236, 0, 141));
                }
            }

            public static Color VertFonce
            {
                get 
                {
                    return (Color.FromArgb(61, 174, 72));
                }
            }

            public static Color Figue
            {
                get 
                {
                    return (Color.FromArgb(122, 112, 180));
                }
            }

            public static Color Olive
            {
                get 
                {
                    return (Color.FromArgb(203, 221, 90));
                }
            }

            public static Color Citron
            {
                get 
                {
                    return (Color.FromArgb(255, 221, 0));
                }
            }
            
            /// <summary>
            /// Built once when the class is first used, from the properties above in its own order,
            /// so Palette[0] is Pomme and Palette[7] is Framboise.
            /// </summary>
            public static Color[] Palette = {
                Pomme,
                Orange,
                Citron,
                Bleu,
                Figue,
                Olive,
                VertFonce,
                Framboise
                };
        }
}
