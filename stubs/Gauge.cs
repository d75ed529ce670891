// Stand-in simple du controle gauge de Dundas, introuvable ici : seuls les membres
// qu'appelle Charthostbase, avec un dessin tout bete du cadran.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dundas.Charting.WinControl;

namespace Dundas.Gauges.WinControl
{
    public enum GaugeImageFormat { Jpeg, Png, Tiff, Gif, Emf, Bmp }

    public enum RangeGradientType { None }

    public class GaugeLocation
    {
        public float X { get; set; }
        public float Y { get; set; }
    }

    public class GaugeSize
    {
        public float Width { get; set; }
        public float Height { get; set; }
    }

    public class ScaleLabelStyle
    {
        public string FormatString { get; set; }
    }

    public class CircularScale : NamedElement
    {
        public double Minimum { get; set; }
        public double Maximum { get; set; } = 100;
        public double Interval { get; set; }
        public double IntervalOffset { get; set; }
        public ScaleLabelStyle LabelStyle { get; } = new ScaleLabelStyle();

        // angle en degres de la valeur, sur 270 degres a partir du bas a gauche
        public float Angle(double value)
        {
            return (float) (135 + 270 * (value - Minimum) / (Maximum - Minimum));
        }
    }

    public class CircularPointer : NamedElement
    {
        public double Value { get; set; }
    }

    public class CircularRange
    {
        public Color BorderColor { get; set; }
        public float DistanceFromScale { get; set; }
        public Color FillColor { get; set; }
        public RangeGradientType FillGradientType { get; set; }
        public float StartWidth { get; set; }
        public float EndWidth { get; set; }
        public double StartValue { get; set; }
        public double EndValue { get; set; }
    }

    public class CircularGauge : NamedElement
    {
        public NamedCollection<CircularScale> Scales { get; } = new NamedCollection<CircularScale>();
        public NamedCollection<CircularPointer> Pointers { get; } = new NamedCollection<CircularPointer>();
        public List<CircularRange> Ranges { get; } = new List<CircularRange>();
        public string ToolTip { get; set; }
        public GaugeLocation Location { get; } = new GaugeLocation();
        public GaugeSize Size { get; } = new GaugeSize();
    }

    public class GaugeLabel
    {
        public string Text { get; set; } = "";
    }

    public class NumericIndicator
    {
        public bool Visible { get; set; } = true;
        public double Value { get; set; }
        public string FormatString { get; set; }
    }

    public class StateIndicator
    {
        public bool Visible { get; set; } = true;
        public Color FillColor { get; set; }
        public Color FillGradientEndColor { get; set; }
    }

    public class GaugeContainer : PaintedControl
    {
        public NamedCollection<CircularGauge> CircularGauges { get; } = new NamedCollection<CircularGauge>();
        public List<GaugeLabel> Labels { get; } = new List<GaugeLabel>();
        public List<NumericIndicator> NumericIndicators { get; } = new List<NumericIndicator>();
        public List<StateIndicator> StateIndicators { get; } = new List<StateIndicator>();

        // le fond, les plages en arcs, l'aiguille, le premier label et l'indicateur numerique
        protected override void Draw(Graphics g)
        {
            // Here all gauges share one dial filling the control, a range is a plain arc of
            // StartWidth, and state indicators, scale ticks and labels, EndWidth,
            // DistanceFromScale and each gauge's Location and Size are not drawn, unlike Dundas,
            // which renders all of these.
            base.Draw(g);
            RectangleF dial = new RectangleF(20, 20, Width - 40, Height - 40);
            PointF center = new PointF(Width / 2f, Height / 2f);
            foreach (CircularGauge c in CircularGauges)
            {
                CircularScale s = c.Scales[0];
                foreach (CircularRange r in c.Ranges)
                {
                    using (Pen p = new Pen(r.FillColor, r.StartWidth))
                    {
                        g.DrawArc(p, dial, s.Angle(r.StartValue), s.Angle(r.EndValue) - s.Angle(r.StartValue));
                    }
                }
                foreach (CircularPointer p in c.Pointers)
                {
                    double a = s.Angle(p.Value) * Math.PI / 180;
                    g.DrawLine(Pens.Black, center, new PointF(center.X + (float) Math.Cos(a) * dial.Width / 2, center.Y + (float) Math.Sin(a) * dial.Height / 2));
                }
            }
            if (Labels.Count > 0)
            {
                g.DrawString(Labels[0].Text, Font, Brushes.Black, 0, 0);
            }
            foreach (NumericIndicator n in NumericIndicators)
            {
                if (n.Visible)
                {
                    g.DrawString(n.Value.ToString(n.FormatString), Font, Brushes.Black, center.X, Height - Font.Height);
                }
            }
        }

        public void SaveAsImage(string fileName, GaugeImageFormat format, int compression)
        {
            Save(fileName, format.ToString());
        }
    }
}
