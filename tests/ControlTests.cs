/*
 * Exercises the graph and gauge controls through their public calls and then reads the result back
 * from the chart or gauge container that each control holds as its first child. Most tests first
 * unlock the static licence with BaseGraphControl.sPrKeyCode, and the licence test clears that
 * static flag again, so tests must run one at a time. Mouse releases are raised by calling
 * Control.OnMouseUp through reflection. COM registration is checked against real keys under
 * HKEY_CLASSES_ROOT, which are deleted afterward.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Charthostbase;
using Dundas.Charting.WinControl;
using Dundas.Gauges.WinControl;
using Microsoft.Win32;
using Xunit;

// la cle de licence est statique et Windows Forms veut un seul thread
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ControlTests
{
    // un graph deverrouille par l'appel du test, et son chart
    private static GraphControl Graph(out Chart chart)
    {
        GraphControl g = new GraphControl();
        g.SetProp("keycode", BaseGraphControl.sPrKeyCode);
        // The cast relies on the chart being the control's first child; another child added ahead
        // of it would break every test.
        chart = (Chart) g.Controls[0];
        return g;
    }

    // un gauge et son container ; la licence, commune, s'ouvre par un graph
    private static GaugeControl Gauge(out GaugeContainer container)
    {
        GaugeControl g = new GaugeControl();
        // No key is given to the gauge itself: the licence test shows that a key set on a graph
        // also unlocks gauge.SetValue.
        new GraphControl().SetProp("keycode", BaseGraphControl.sPrKeyCode);
        container = (GaugeContainer) g.Controls[0];
        return g;
    }

    // un relachement de souris comme le donne Windows Forms
    private static void MouseUp(Control c, MouseButtons button, int x, int y)
    {
        // OnMouseUp is protected, so it is invoked by reflection; this raises the control's
        // MouseUp handlers as a real release would, without a shown window or message loop.
        typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(c, new object[] { new MouseEventArgs(button, 1, x, y, 0) });
    }

    [Fact]
    public void LicenceLocksDataUntilTheKeyIsGiven()
    {
        // Clearing the static flag relocks every control, including any made by other tests, so
        // all four calls below start refused.
        BaseGraphControl.sKeyCodeSet = false;
        GraphControl graph = new GraphControl();
        GaugeControl gauge = new GaugeControl();
        Action[] calls = {
            () => graph.AddValue(0, "a", 1),
            () => graph.SetXmlData("<d><r><x>a</x><y>1</y></r></d>", "x"),
            () => graph.SetCsvData("x,y\na,1"),
            () => gauge.SetValue(1)
        };
        foreach (Action call in calls)
        {
            // While locked, each data call, the gauge's included, must throw a plain Exception
            // with exactly this message.
            Assert.Equal("Licence Dundas non enregistrée", Assert.Throws<Exception>(call).Message);
        }
        graph.SetProp("keycode", "{00000000-0000-0000-0000-000000000000}");
        Assert.Throws<Exception>(calls[0]);
        // Only after sPrKeyCode is given does every call succeed, the gauge's too, although the
        // key was set on the graph.
        graph.SetProp("keycode", BaseGraphControl.sPrKeyCode);
        foreach (Action call in calls)
        {
            call();
        }
    }

    [Fact]
    public void AddsClearsRemovesAndRenamesSeries()
    {
        Chart chart;
        GraphControl g = Graph(out chart);
        // Series colors must equal the palette one for one, in order.
        Assert.Equal(CouleurIxrera.Palette, chart.Series.Select(s => s.Color));
        g.AddValue(0, "jan", 1.5);
        g.AddValue(1, "fev", 2);
        Assert.Equal("jan", chart.Series[0].Points[0].AxisLabel);
        Assert.Equal(2, chart.Series[1].Points[0].YValues[0]);
        // ClearValues empties the points but keeps the series, since the count below is the
        // palette length minus only the one removed.
        g.ClearValues();
        Assert.Empty(chart.Series[0].Points);
        Assert.Empty(chart.Series[1].Points);

        g.RemoveSerie(0);
        // An index past the end must be ignored without throwing, which leaves the count at
        // palette length minus one.
        g.RemoveSerie(99);
        Assert.Equal(CouleurIxrera.Palette.Length - 1, chart.Series.Count);
        string first = chart.Series[0].Name, second = chart.Series[1].Name;
        g.RenameSerie(first, "ventes");
        Assert.Equal("ventes", chart.Series[0].Name);
        // A rename of an unknown name changes nothing, and renaming "ventes" to the name the
        // second series already has is refused, so the first series keeps "ventes".
        g.RenameSerie("inconnue", "autre");
        g.RenameSerie("ventes", second);
        Assert.Equal(-1, chart.Series.GetIndex("autre"));
        Assert.Equal("ventes", chart.Series[0].Name);
    }

    [Fact]
    public void BindsXmlAndCsvTables()
    {
        Chart chart;
        GraphControl g = Graph(out chart);
        // The same three-row table, once as XML with one element per row and once as CSV with a
        // header line, must bind the same way, with "mois" as the x field.
        Action[] loads = {
            () => g.SetXmlData("<data><row><mois>jan</mois><a>1.5</a><b>2</b></row><row><mois>fev</mois><a>3</a><b>4</b></row><row><mois>mar</mois><a>5</a><b>6</b></row></data>", "mois"),
            () => g.SetCsvData("mois,a,b\r\njan,1.5,2\r\nfev,3,4\r\nmar,5,6\r\n")
        };
        foreach (Action load in loads)
        {
            load();
            // Each load replaces all series, including the palette ones: only the non-x columns a
            // and b remain, in column order, each with one point per row.
            Assert.Equal(new[] { "a", "b" }, chart.Series.Select(s => s.Name));
            Assert.Equal(new[] { "jan", "fev", "mar" }, chart.Series[1].Points.Select(p => p.AxisLabel));
            Assert.Equal(1.5, chart.Series[0].Points[0].YValues[0]);
            Assert.Equal(6, chart.Series[1].Points[2].YValues[0]);
        }
    }

    [Fact]
    public void SetsTheLookOfSeries()
    {
        Chart chart;
        GraphControl g = Graph(out chart);
        g.SetSerieChartType(0, "StepLine");
        // After lowercase "pie" and then an unknown name, series 1 is expected to still be, or be
        // back at, Column, its initial type.
        g.SetSerieChartType(1, "pie");
        g.SetSerieChartType(1, "inconnu");
        Assert.Equal(SeriesChartType.StepLine, chart.Series[0].Type);
        Assert.Equal(SeriesChartType.Column, chart.Series[1].Type);

        g.SetSerieColor(0, 1, 2, 3);
        g.SetSerieBorder(1, 3, 4, 5, 6);
        Assert.Equal(Color.FromArgb(1, 2, 3), chart.Series[0].Color);
        Assert.Equal(3, chart.Series[1].BorderWidth);
        Assert.Equal(Color.FromArgb(4, 5, 6), chart.Series[1].BorderColor);

        g.AddValue(0, "a", 1);
        g.SetBarColor(0, 0, 7, 8, 9);
        // Series 0 has a single point, so bar index 5 must be ignored without throwing, and point
        // 0 keeps the color set just before.
        g.SetBarColor(0, 5, 7, 8, 9);
        Assert.Equal(Color.FromArgb(7, 8, 9), chart.Series[0].Points[0].Color);

        g.SetSerieAttribute(1, "DrawingStyle", "Cylinder");
        g.SetSerieAttribute(0, "PointWidth", "0.5");
        Assert.Equal("Cylinder", chart.Series[1]["DrawingStyle"]);
        // Setting DrawingStyle on series 1 is expected to drop its BorderWidth from 3, set above,
        // to 0, while setting PointWidth on series 0 leaves its width at 1.
        Assert.Equal(0, chart.Series[1].BorderWidth);
        Assert.Equal(1, chart.Series[0].BorderWidth);

        g.SetShowLabelAsValue(0, 1);
        Assert.True(chart.Series[0].ShowLabelAsValue);

        g.SetTooltip("aide");
        Assert.All(chart.Series, s => Assert.Equal("aide", s.ToolTip));
    }

    [Fact]
    public void SetsTheAxes()
    {
        Chart chart;
        GraphControl g = Graph(out chart);
        ChartArea area = chart.ChartAreas["Default"];
        // SetAxeLimit accepts lowercase axes and any case of MIN or MAX, and throws for any other
        // axis or limit name.
        g.SetAxeLimit("y", "MAX", 10);
        g.SetAxeLimit("X", "min", 1);
        Assert.Equal(10, area.AxisY.Maximum);
        Assert.Equal(1, area.AxisX.Minimum);
        Assert.Throws<Exception>(() => g.SetAxeLimit("Z", "min", 1));
        Assert.Throws<Exception>(() => g.SetAxeLimit("X", "moy", 1));

        g.SetAxisIntervals("X", 5, 2, 1, -1);
        // A -1 argument leaves that setting unchanged, so the second call keeps interval 5,
        // interval type 2 and offset 1.
        g.SetAxisIntervals("X", -1, -1, -1, -1);
        Assert.Equal(5, area.AxisX.LabelStyle.Interval);
        Assert.Equal((DateTimeIntervalType) 2, area.AxisX.LabelStyle.IntervalType);
        Assert.Equal(1, area.AxisX.LabelStyle.IntervalOffset);

        // The Y call is expected to switch the major grid off; the X call switches a minor grid on
        // with interval 5 and takes its line color from the last three arguments.
        g.SetGrid("Y", 1, -1, 0, -1, -1, -1, -1, 0, 0);
        g.SetGrid("X", 0, 2, 5, -1, -1, -1, 1, 2, 3);
        Assert.False(area.AxisY.MajorGrid.Enabled);
        Assert.True(area.AxisX.MinorGrid.Enabled);
        Assert.Equal(5, area.AxisX.MinorGrid.Interval);
        Assert.Equal(Color.FromArgb(1, 2, 3), area.AxisX.MinorGrid.LineColor);

        // Strip lines are added only to the named axis: X gets one with interval 2 and back color
        // (200, 200, 200), and Y stays empty.
        g.AddStripLine("X", 1, -1, 2, -1, 0, -1, 200, 200, 200);
        Assert.Equal(2, area.AxisX.StripLines[0].Interval);
        Assert.Equal(Color.FromArgb(200, 200, 200), area.AxisX.StripLines[0].BackColor);
        Assert.Empty(area.AxisY.StripLines);

        // The scale break sits on the Y axis and follows the 1 or 0 flag.
        g.SetScaleBreak(1);
        Assert.True(area.AxisY.ScaleBreakStyle.Enabled);
        g.SetScaleBreak(0);
        Assert.False(area.AxisY.ScaleBreakStyle.Enabled);

        g.SetStartFromZero("Y", 1);
        g.SetAxeFormat("X", "N2");
        g.SetCursorX(4, 2, 1, 1, 2, 3);
        Assert.True(area.AxisY.StartFromZero);
        Assert.Equal("N2", area.AxisX.LabelStyle.Format);
        Assert.Equal(4, area.CursorX.Position);
        Assert.Equal(2, area.CursorX.LineWidth);
        // Each method that takes an axis throws this same message for a bad one; SetAxeFormat,
        // unlike SetAxeLimit, also refuses lowercase "x".
        Action[] badAxis = {
            () => g.SetStartFromZero("Z", 1),
            () => g.SetAxeFormat("x", "N2"),
            () => g.SetAxisIntervals("Z", 1, 1, 1, 1),
            () => g.AddStripLine("Z", 1, -1, 2, -1, 0, -1, -1, 0, 0),
            () => g.SetGrid("Z", 1, -1, 1, -1, -1, -1, -1, 0, 0)
        };
        foreach (Action call in badAxis)
        {
            Assert.Equal("invalid parameter xy : should be 'X' or 'Y'", Assert.Throws<Exception>(call).Message);
        }
    }

    [Fact]
    public void SetsTheLayout()
    {
        Chart chart;
        GraphControl g = Graph(out chart);
        g.SetPosition(1, 2, 30, 40);
        // A zero width or height keeps the previous value: the area moves to (5, 6) but stays 30
        // by 40, and the legend keeps width 50 while its height becomes 10.
        g.SetPosition(5, 6, 0, 0);
        g.SetLegendsPosition(7, 8, 50, 60);
        g.SetLegendsPosition(7, 8, 0, 10);
        ElementPosition area = chart.ChartAreas[0].Position, legend = chart.Legends[0].Position;
        Assert.Equal(new[] { 5f, 6, 30, 40 }, new[] { area.X, area.Y, area.Width, area.Height });
        Assert.Equal(new[] { 7f, 8, 50, 10 }, new[] { legend.X, legend.Y, legend.Width, legend.Height });

        g.DisplayLegend(0, 0, 0, 0, 0, 0);
        Assert.False(chart.Legends["Default"].Enabled);
        g.DisplayLegend(1, 0, 0, 0, 0, 0);
        Assert.True(chart.Legends["Default"].Enabled);

        g.Enable3D(1);
        Assert.True(chart.ChartAreas[0].Area3DStyle.Enable3D);
        g.Enable3D(0);
        Assert.False(chart.ChartAreas[0].Area3DStyle.Enable3D);

        g.SetBackColor(1, 2, 3);
        Assert.Equal(Color.FromArgb(1, 2, 3), chart.BackColor);
        // A negative red component gives a transparent back color instead of an RGB one.
        g.SetBackColor(-1, 0, 0);
        Assert.Equal(Color.Transparent, chart.BackColor);
    }

    [Theory]
    [InlineData("png", new byte[] { 0x89, 0x50, 0x4E, 0x47 })]
    [InlineData("jpeg", new byte[] { 0xFF, 0xD8 })]
    [InlineData("bmp", new byte[] { 0x42, 0x4D })]
    public void SavesImagesInTheAskedFormat(string format, byte[] magic)
    {
        Chart chart;
        GaugeContainer container;
        GraphControl graph = Graph(out chart);
        GaugeControl gauge = Gauge(out container);
        graph.AddValue(0, "a", 1);
        gauge.AddRange(0, 50, 0xFF0000);
        // Every save is read back from this one file: the first round writes to it directly, and
        // the second round gives a path under "ailleurs" that must end up there too.
        string file = Path.GetTempFileName();
        // une page web demande untrusted caller puis data, comme le fait le navigateur :
        // le chemin qu'elle donne ne sort plus du dossier temporaire
        string page = Path.Combine(Path.GetTempPath(), "ailleurs", Path.GetFileName(file));
        // The safety interface is fetched by name through reflection and invoked on each control
        // in the order the comment above gives.
        MethodInfo safety = typeof(BaseGraphControl).Assembly.GetType("Charthostbase.IObjectSafety").GetMethod("SetInterfaceSafetyOptions");
        foreach (string target in new[] { file, page })
        {
            foreach (Action save in new Action[] { () => graph.SaveAsImage(target, format, 0), () => gauge.SaveAsImage(target, format, 0) })
            {
                // The file is deleted before each save, so stale bytes from the previous save
                // cannot satisfy the check.
                File.Delete(file);
                save();
                // The file must start with the leading bytes that the asked format writes,
                // whatever format name was used.
                Assert.Equal(magic, File.ReadAllBytes(file).Take(magic.Length));
            }
            foreach (object control in new object[] { graph, gauge })
            {
                safety.Invoke(control, new object[] { Guid.Empty, 1, 1 });
                safety.Invoke(control, new object[] { Guid.Empty, 2, 2 });
            }
        }
        File.Delete(file);
    }

    [Fact]
    public void ClicksRaiseButtonEvents()
    {
        Chart chart;
        GaugeContainer container;
        GraphControl graph = Graph(out chart);
        GaugeControl gauge = Gauge(out container);
        string seen = "";
        graph.LButtonUp += (i, lbl, val, serie) => seen += "L" + i + lbl + val + serie + ";";
        graph.RButtonUp += (i, lbl, val, serie) => seen += "R" + i + lbl + val + serie + ";";
        gauge.LButtonUp += () => seen += "GL;";
        gauge.RButtonUp += () => seen += "GR;";
        graph.AddValue(0, "jan", 1);
        graph.AddValue(1, "jan", 2);
        graph.AddValue(1, "fev", 4);
        // deux cases de la largeur du chart, chacune partagee entre les deux series
        int quarter = chart.Width / 4, bottom = chart.Height - 1;
        // This left click hits series 0, point 0 (value 1, height a quarter of the chart) at its
        // bottom, giving "L0jan1Series1".
        MouseUp(chart, MouseButtons.Left, quarter / 2, bottom);
        MouseUp(chart, MouseButtons.Right, 3 * quarter + quarter / 2, bottom);
        // Near the top the same column, a quarter high, is missed, so the handler gets index -1
        // with nothing after it.
        MouseUp(chart, MouseButtons.Left, quarter / 2, 1);
        // Series 0 has no second point, so its slot in the second half is empty and gives "R-1".
        MouseUp(chart, MouseButtons.Right, 2 * quarter + quarter / 2, bottom);
        // The gauge raises its events on any release, with no hit test.
        MouseUp(container, MouseButtons.Left, 1, 1);
        MouseUp(container, MouseButtons.Right, 1, 1);
        Assert.Equal("L0jan1Series1;R1fev4Series2;L-1;R-1;GL;GR;", seen);
    }

    [Fact]
    public void SetsTheGauge()
    {
        GaugeContainer container;
        GaugeControl g = Gauge(out container);
        CircularGauge gauge = container.CircularGauges["Default"];
        CircularScale scale = gauge.Scales["Default"];
        g.SetScale(10, 50);
        g.SetInterval(5, 1);
        g.SetLabelFormat("N0");
        g.SetValue(20);
        Assert.Equal(new[] { 10.0, 50, 5, 1 }, new[] { scale.Minimum, scale.Maximum, scale.Interval, scale.IntervalOffset });
        Assert.Equal("N0", scale.LabelStyle.FormatString);
        Assert.Equal(20, gauge.Pointers["Default"].Value);

        StateIndicator state = container.StateIndicators[0];
        // The state indicator starts hidden and shows at its first state call; "orange" is
        // expected to give WhiteSmoke.
        Assert.False(state.Visible);
        g.SetStateIndicatorState("green");
        Assert.True(state.Visible);
        Assert.Equal(Color.LawnGreen, state.FillColor);
        g.SetStateIndicatorState("red");
        Assert.Equal(Color.Red, state.FillColor);
        g.SetStateIndicatorState("orange");
        Assert.Equal(Color.WhiteSmoke, state.FillColor);

        g.AddRange(10, 30, 0x00FF00);
        // Adding a range is expected to hide the state indicator again.
        Assert.False(state.Visible);
        Assert.Equal(new[] { 10.0, 30 }, new[] { gauge.Ranges[0].StartValue, gauge.Ranges[0].EndValue });
        Assert.Equal(Color.FromArgb(0, 255, 0), gauge.Ranges[0].FillColor);
        g.ClearRanges();
        Assert.Empty(gauge.Ranges);

        NumericIndicator indicator = container.NumericIndicators[0];
        // The numeric indicator is hidden until a value is given.
        Assert.False(indicator.Visible);
        g.SetIndicatorValue(3.5);
        g.SetIndicatorFormat("0.0");
        Assert.True(indicator.Visible);
        Assert.Equal(3.5, indicator.Value);
        Assert.Equal("0.0", indicator.FormatString);

        g.SetTitle("Charge");
        g.SetTooltip("aide");
        Assert.Equal("Charge", container.Labels[0].Text);
        Assert.Equal("aide", gauge.ToolTip);

        g.SetPosition(1, 2, 30, 40);
        // As for the chart, a zero size keeps its old value: width stays 30 while height becomes
        // 50 and location moves to (3, 4).
        g.SetPosition(3, 4, 0, 50);
        Assert.Equal(new[] { 3f, 4, 30, 50 }, new[] { gauge.Location.X, gauge.Location.Y, gauge.Size.Width, gauge.Size.Height });

        g.SetBackColor(1, 2, 3);
        Assert.Equal(Color.FromArgb(1, 2, 3), container.BackColor);
        g.SetBackColor(-1, 0, 0);
        Assert.Equal(Color.Transparent, container.BackColor);
    }

    // comme regasm : la cle CLSID et son InprocServer32 existent avant l'appel
    private static void CheckRegistration(Type control, Action<string> register, Action<string> unregister)
    {
        // The CLSID key uses the uppercase GUID in braces; the CLSID key and its InprocServer32
        // subkey are created first because register only fills them.
        string clsid = @"CLSID\{" + control.GUID.ToString().ToUpper() + "}";
        Registry.ClassesRoot.CreateSubKey(clsid + @"\InprocServer32").Close();
        try
        {
            register(@"HKEY_CLASSES_ROOT\" + clsid);
            using (RegistryKey k = Registry.ClassesRoot.OpenSubKey(clsid))
            {
                // Registration must add a Control subkey and an InprocServer32 CodeBase equal to
                // the assembly's CodeBase, and unregistration must remove both.
                Assert.NotNull(k.OpenSubKey("Control"));
                Assert.Equal(typeof(BaseGraphControl).Assembly.CodeBase, k.OpenSubKey("InprocServer32").GetValue("CodeBase"));
            }
            unregister(@"HKEY_CLASSES_ROOT\" + clsid);
            using (RegistryKey k = Registry.ClassesRoot.OpenSubKey(clsid))
            {
                Assert.Null(k.OpenSubKey("Control"));
                Assert.Null(k.OpenSubKey("InprocServer32").GetValue("CodeBase"));
            }
        }
        finally
        {
            // The whole CLSID tree is deleted even when an assertion fails, so no keys are left
            // behind.
            Registry.ClassesRoot.DeleteSubKeyTree(clsid);
        }
    }

    [Fact]
    public void RegistersForCom()
    {
        CheckRegistration(typeof(GraphControl), GraphControl.RegisterClass, GraphControl.UnregisterClass);
        CheckRegistration(typeof(GaugeControl), GaugeControl.RegisterClass, GaugeControl.UnregisterClass);
    }
}
