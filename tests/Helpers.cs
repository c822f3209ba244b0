using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Neurotec.Images;
using Neurotec.Samples;
using Neurotec.Samples.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the tests share: fingerprint-like images, the program's files, the main form started as
/// Program starts it, and answers to the dialogs it opens.
/// </summary>
public abstract class ProgramTest : IDisposable
{
    protected static readonly string Folder = Path.Combine(Path.GetTempPath(), "vingerscanner-tests");
    protected MainForm form;

    protected ProgramTest()
    {
        Directory.CreateDirectory(Folder);
        File.Delete(Path.Combine(Application.StartupPath, "database.dat"));
        File.Delete(StartupFile("input.txt"));
        File.Delete(StartupFile("log.txt"));
        foreach (SettingsProperty property in Settings.Default.Properties)
        {
            Settings.Default[property.Name] = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString((string)property.DefaultValue);
        }
    }

    public virtual void Dispose()
    {
        if (form != null && !form.IsDisposed) Call("exitToolStripMenuItem_Click", null, EventArgs.Empty);
    }

    /// <summary>A file named as the program's StartupPath + "\\" + name lines name it.</summary>
    protected static string StartupFile(string name)
    {
        return Application.StartupPath + "\\" + name;
    }

    protected static string Input
    {
        get { return File.ReadAllText(StartupFile("input.txt")); }
    }

    protected static string Log
    {
        get { return File.Exists(StartupFile("log.txt")) ? File.ReadAllText(StartupFile("log.txt")) : ""; }
    }

    /// <summary>
    /// Impression imp of finger k: rings of ridges around a centre, with a warp, both taken from k;
    /// each impression after the first is shifted a few pixels and has its own noise. 0 gives a flat image.
    /// </summary>
    protected static string Finger(int k, int imp)
    {
        string fileName = Path.Combine(Folder, string.Format("{0:000}_{1}.png", k, imp));
        Random r = new Random(k), s = new Random(1000 * k + imp);
        double cx = 90 + 76 * r.NextDouble(), cy = 90 + 76 * r.NextDouble(), e = 0.7 + 0.7 * r.NextDouble();
        double a = 5 + 10 * r.NextDouble(), b = 15 + 25 * r.NextDouble(), c = 6 * r.NextDouble(), t = 8 + 3 * r.NextDouble();
        double dx = imp > 1 ? s.Next(-6, 7) : 0, dy = imp > 1 ? s.Next(-6, 7) : 0;
        using (Bitmap bitmap = new Bitmap(256, 256, PixelFormat.Format32bppArgb))
        {
            for (int y = 0; y < 256; y++)
            {
                for (int x = 0; x < 256; x++)
                {
                    double px = x - dx, py = y - dy;
                    double phi = Math.Sqrt((px - cx) * (px - cx) + (py - cy) * e * (py - cy) * e) + a * Math.Sin(px / b + c) + a / 2 * Math.Cos(py / (b * 1.3) - c);
                    bool inside = Math.Pow((px - 128) / 110, 2) + Math.Pow((py - 128) / 125, 2) <= 1;
                    double v = k == 0 ? 200 : !inside ? 255 : 128 + 90 * Math.Cos(2 * Math.PI * phi / t) + 40 * (s.NextDouble() - 0.5);
                    int g = (int)Math.Max(0, Math.Min(255, v));
                    bitmap.SetPixel(x, y, Color.FromArgb(g, g, g));
                }
            }
            bitmap.Save(fileName, ImageFormat.Png);
        }
        return fileName;
    }

    protected MainForm Start(string mode, string id)
    {
        form = new MainForm(mode, id);
        form.Show();
        Application.DoEvents();
        return form;
    }

    protected object Call(string method, params object[] args)
    {
        return typeof(MainForm).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
    }

    protected T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    /// <summary>Enrolls an image file under id as the command vinger_inlezen does.</summary>
    protected void EnrollAs(string id, string fileName)
    {
        Call("menuModeEnroll_Click", null, EventArgs.Empty);
        typeof(MainForm).GetField("cCursistcode", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(form, id);
        Open(fileName);
    }

    /// <summary>Gives an image file to the main form as File > Open does.</summary>
    protected void Open(string fileName)
    {
        NImage image = NImage.FromFile(fileName, null);
        Call("OnImage", (NGrayscaleImage)NImage.FromImage(NPixelFormat.Grayscale, 0, 500, 500, image), "Image loaded from file", true);
    }

    /// <summary>
    /// Runs action while answering each form of type T that opens: answer gets the form and closes it.
    /// Message boxes are closed. Returns the texts of the message boxes shown.
    /// </summary>
    protected static string Answer<T>(Action action, Action<T> answer) where T : Form
    {
        string messages = "";
        Timer timer = new Timer { Interval = 50 };
        timer.Tick += delegate
        {
            foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToArray())
            {
                FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                if (text != null)
                {
                    messages += text.GetValue(dialog) + "\n";
                    dialog.Close();
                }
                else if (dialog is T) answer((T)dialog);
            }
        };
        timer.Start();
        try
        {
            action();
        }
        finally
        {
            timer.Dispose();
        }
        return messages;
    }

    protected static void Wait(Func<bool> done)
    {
        DateTime end = DateTime.Now.AddSeconds(10);
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(20);
        }
        Assert.True(done());
    }
}
