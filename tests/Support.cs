using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NetTopologySuite.Geometries;
using Xunit;

// The engine keeps its state in static fields and shows modal dialogs: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Support
{
    /// <summary>Coordinates from x,y pairs.</summary>
    public static List<Coordinate> Pts(params double[] xy)
    {
        var l = new List<Coordinate>();
        for (int i = 0; i < xy.Length; i += 2)
            l.Add(new Coordinate(xy[i], xy[i + 1]));
        return l;
    }

    /// <summary>A closed axis-aligned rectangle, counter-clockwise from (x0, y0).</summary>
    public static List<Coordinate> Rect(double x0, double y0, double x1, double y1) => Pts(x0, y0, x1, y0, x1, y1, x0, y1, x0, y0);

    /// <summary>Runs ANSWER on each open form, from a timer on this thread, until it returns true once.</summary>
    public static void Answer(Func<Form, bool> answer)
    {
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                if (f.Visible && answer(f)) { timer.Stop(); timer.Dispose(); return; }
        };
        timer.Start();
    }

    /// <summary>Presses the button captioned TEXT on whichever open form (a MessageBox too) shows it.</summary>
    public static void Press(string text) => Answer(f => Click(f, text));

    public static bool Click(Control form, string text)
    {
        var button = Controls(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == text);
        button?.PerformClick();
        return button != null;
    }

    public static IEnumerable<Control> Controls(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Controls(x)));

    /// <summary>Puts the shipped config/ file where the engine reads it, a plain file name in the working folder.</summary>
    public static void ShipCoordinateSystems()
    {
        string repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        File.Copy(Path.Combine(repo, "config/coordinate_systems.txt"), "c:\\tecgraf\\agengine\\config\\coordinate_systems.txt", true);
    }
}
