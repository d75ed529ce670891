/*
 * Opens a 700 by 300 window with the graph on the left and the gauge on the right. It unlocks both
 * with the licence key given as the first argument, fills the graph with two four-month series,
 * and sets a 0 to 100 gauge with two ranges at 42. Each mouse-button release on either control is
 * printed to the console.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Charthostbase;

// Fait la part de l'hote (une page ou un programme C++) : les deux controles cote a cote,
// la cle de licence donnee en premier argument, quelques valeurs, et les clics sur la console.
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        GraphControl graph = new GraphControl { Location = new Point(0, 0), Size = new Size(400, 300) };
        GaugeControl gauge = new GaugeControl { Location = new Point(400, 0), Size = new Size(300, 300) };
        Form form = new Form { Text = "Charthostbase", ClientSize = new Size(700, 300) };
        form.Controls.Add(graph);
        form.Controls.Add(gauge);
        graph.LButtonUp += (i, lbl, val, serie) => Console.WriteLine("graph LButtonUp " + i + " " + lbl + " " + val + " " + serie);
        graph.RButtonUp += (i, lbl, val, serie) => Console.WriteLine("graph RButtonUp " + i + " " + lbl + " " + val + " " + serie);
        gauge.LButtonUp += () => Console.WriteLine("gauge LButtonUp");
        gauge.RButtonUp += () => Console.WriteLine("gauge RButtonUp");
        // A refused key or any other failing call is only printed, so the window still opens with
        // whatever was set before the failure.
        try
        {
            string key = args.Length > 0 ? args[0] : "";
            graph.SetProp("keycode", key);
            gauge.SetProp("keycode", key);
            string[] mois = { "jan", "fev", "mar", "avr" };
            for (int i = 0; i < mois.Length; i++)
            {
                // Series 0 rises 10, 15, 20, 25 and series 1 falls 30, 26, 22, 18 over the same
                // four labels.
                graph.AddValue(0, mois[i], 10 + 5 * i);
                graph.AddValue(1, mois[i], 30 - 4 * i);
            }
            gauge.SetScale(0, 100);
            gauge.AddRange(0, 70, 0x00C000);
            gauge.AddRange(70, 100, 0xFF0000);
            gauge.SetTitle("Charge");
            gauge.SetValue(42);
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }
        Application.Run(form);
    }
}
