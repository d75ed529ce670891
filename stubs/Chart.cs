// Stand-in simple du controle chart de Dundas, introuvable ici : seuls les membres
// qu'appelle Charthostbase, avec un dessin en colonnes tout bete.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Windows.Forms;

namespace Dundas.Charting.WinControl
{
    public enum ChartImageFormat { Jpeg, Png, Tiff, Gif, Emf, Bmp }

    public enum SeriesChartType { Point, Bubble, Line, Spline, StepLine, Bar, StackedBar, StackedBar100, Column, StackedColumn, StackedColumn100, Area, SplineArea, StackedArea, StackedArea100, Pie, Doughnut, Stock, CandleStick }

    public enum ChartElementType { Nothing, DataPoint }

    public enum DateTimeIntervalType { }

    public enum ChartDashStyle { }

    public enum BreakLineType { Wave }

    public enum AutoBool { Auto }

    // un element qu'on retrouve par son nom
    public class NamedElement
    {
        public string Name { get; set; }
    }

    // collection par position et par nom : le nom est lu sur l'element au moment de la recherche
    public class NamedCollection<T> : Collection<T> where T : NamedElement
    {
        public T this[string name]
        {
            get
            {
                return this[GetIndex(name)];
            }
        }

        public int GetIndex(string name)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == name)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    public class ElementPosition
    {
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
    }

    public class ChartArea3DStyle
    {
        public bool Enable3D { get; set; }
    }

    public class ChartArea3D : NamedElement
    {
        public ChartArea3DStyle Area3DStyle { get; } = new ChartArea3DStyle();
    }

    public class ChartArea : ChartArea3D
    {
        public ElementPosition Position { get; } = new ElementPosition();
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public Cursor CursorX { get; } = new Cursor();
    }

    public class Legend : NamedElement
    {
        public bool Enabled { get; set; } = true;
        public ElementPosition Position { get; } = new ElementPosition();
    }

    public class Cursor
    {
        public int LineWidth { get; set; }
        public ChartDashStyle LineStyle { get; set; }
        public Color LineColor { get; set; }
        public double Position { get; private set; }

        public void SetCursorPosition(double position)
        {
            Position = position;
        }
    }

    // l'intervalle commun aux labels, grilles et bandes
    public class IntervalElement
    {
        public double Interval { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public double IntervalOffset { get; set; }
        public DateTimeIntervalType IntervalOffsetType { get; set; }
    }

    public class LabelStyle : IntervalElement
    {
        public string Format { get; set; }
    }

    public class Grid : IntervalElement
    {
        public bool Enabled { get; set; } = true;
        public Color LineColor { get; set; }
        public ChartDashStyle LineStyle { get; set; }
    }

    public class StripLine : IntervalElement
    {
        public double StripWidth { get; set; }
        public DateTimeIntervalType StripWidthType { get; set; }
        public Color BackColor { get; set; }
    }

    public class ScaleBreakStyle
    {
        public bool Enabled { get; set; }
        public BreakLineType BreakLineType { get; set; }
        public int Spacing { get; set; }
        public int LineWidth { get; set; }
        public Color LineColor { get; set; }
        public int CollapsibleSpaceThreshold { get; set; }
        public AutoBool StartFromZero { get; set; }
    }

    public class Axis
    {
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public bool StartFromZero { get; set; }
        public ScaleBreakStyle ScaleBreakStyle { get; } = new ScaleBreakStyle();
        public List<StripLine> StripLines { get; } = new List<StripLine>();
        public Grid MajorGrid { get; } = new Grid();
        public Grid MinorGrid { get; } = new Grid();
    }

    public class DataPoint
    {
        public string AxisLabel { get; set; }
        public string LegendText { get; set; }
        public double[] YValues { get; } = new double[1];
        public Color Color { get; set; }
    }

    public class Series : NamedElement
    {
        private Dictionary<string, string> attributes = new Dictionary<string, string>();

        public List<DataPoint> Points { get; } = new List<DataPoint>();
        public Color Color { get; set; }
        public int BorderWidth { get; set; } = 1;
        public Color BorderColor { get; set; }
        public SeriesChartType Type { get; set; }
        public bool ShowLabelAsValue { get; set; }
        public string ToolTip { get; set; }

        // attributs personnalises, par nom
        public string this[string name]
        {
            get
            {
                string value;
                attributes.TryGetValue(name, out value);
                return value;
            }
            set
            {
                attributes[name] = value;
            }
        }
    }

    public class HitTestResult
    {
        public ChartElementType ChartElementType { get; set; }
        public object Object { get; set; }
        public int PointIndex { get; set; }
        public Series Series { get; set; }
    }

    // un controle qui se dessine pareil a l'ecran et dans un fichier image
    public abstract class PaintedControl : Control
    {
        protected PaintedControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
        }

        // le fond ; les classes derivees dessinent le reste par dessus
        protected virtual void Draw(Graphics g)
        {
            using (Brush b = new SolidBrush(BackColor))
            {
                g.FillRectangle(b, ClientRectangle);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e.Graphics);
        }

        // format : le nom d'un des formats de ImageFormat
        protected void Save(string fileName, string format)
        {
            using (Bitmap b = new Bitmap(Width, Height))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    Draw(g);
                }
                b.Save(fileName, (ImageFormat) typeof(ImageFormat).GetProperty(format).GetValue(null));
            }
        }
    }

    /// <summary>
    /// Drawing here shows every series that has points as plain columns scaled from zero to the
    /// largest value, whatever its Type, and draws no axes, grids, labels, legend, strip lines,
    /// cursor or 3D, unlike Dundas, which renders each chart type with its areas and legends.
    /// </summary>
    public class Chart : PaintedControl
    {
        public NamedCollection<ChartArea> ChartAreas { get; } = new NamedCollection<ChartArea>();
        public NamedCollection<Legend> Legends { get; } = new NamedCollection<Legend>();
        public NamedCollection<Series> Series { get; } = new NamedCollection<Series>();

        // une serie par colonne autre que xField, un point par ligne
        public void DataBindTable(DataView view, string xField)
        {
            foreach (DataColumn c in view.Table.Columns)
            {
                if (c.ColumnName == xField)
                {
                    continue;
                }
                Series s = new Series { Name = c.ColumnName };
                Series.Add(s);
                foreach (DataRowView r in view)
                {
                    DataPoint p = new DataPoint();
                    p.AxisLabel = Convert.ToString(r[xField], CultureInfo.InvariantCulture);
                    p.YValues[0] = Convert.ToDouble(r[c.ColumnName], CultureInfo.InvariantCulture);
                    s.Points.Add(p);
                }
            }
        }

        // les colonnes des series qui ont des points : une case par indice de point,
        // partagee entre ces series, hauteur proportionnelle a la plus grande valeur
        private void EachColumn(Action<Series, int, RectangleF> action)
        {
            List<Series> drawn = new List<Series>();
            int slots = 0;
            double max = 0;
            foreach (Series s in Series)
            {
                if (s.Points.Count > 0)
                {
                    drawn.Add(s);
                    slots = Math.Max(slots, s.Points.Count);
                    foreach (DataPoint p in s.Points)
                    {
                        max = Math.Max(max, p.YValues[0]);
                    }
                }
            }
            if (max <= 0)
            {
                return;
            }
            float slot = (float) Width / slots, width = slot / drawn.Count;
            for (int j = 0; j < drawn.Count; j++)
            {
                for (int i = 0; i < drawn[j].Points.Count; i++)
                {
                    float height = (float) (Math.Max(0, drawn[j].Points[i].YValues[0]) / max * Height);
                    action(drawn[j], i, new RectangleF(i * slot + j * width, Height - height, width, height));
                }
            }
        }

        // chaque colonne dans la couleur de son point, sinon de sa serie, sinon ForeColor
        protected override void Draw(Graphics g)
        {
            base.Draw(g);
            EachColumn((s, i, r) =>
            {
                Color c = s.Points[i].Color.IsEmpty ? s.Color : s.Points[i].Color;
                using (Brush b = new SolidBrush(c.IsEmpty ? ForeColor : c))
                {
                    g.FillRectangle(b, r);
                }
            });
        }

        public void SaveAsImage(string fileName, ChartImageFormat format)
        {
            Save(fileName, format.ToString());
        }

        // le point sous (x, y), d'apres la meme disposition que le dessin
        public HitTestResult HitTest(int x, int y)
        {
            // Only column rectangles are tested here, so a click anywhere else gives
            // ChartElementType.Nothing, PointIndex 0 and no series, unlike Dundas, which also
            // reports axes, legends and other chart elements.
            HitTestResult h = new HitTestResult();
            EachColumn((s, i, r) =>
            {
                if (r.Contains(x, y))
                {
                    h.ChartElementType = ChartElementType.DataPoint;
                    h.Object = s.Points[i];
                    h.PointIndex = i;
                    h.Series = s;
                }
            });
            return h;
        }
    }
}
