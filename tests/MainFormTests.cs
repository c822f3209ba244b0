using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Neurotec.Biometrics.Gui;
using Neurotec.Samples;
using Neurotec.Samples.Properties;
using Xunit;

public class MainFormTests : ProgramTest
{
    [Fact]
    public void StartsInTheModeOfItsFirstArgument()
    {
        Start("2", "");
        Assert.Equal("Partner vingerscanner - Enroll", form.Text);
        Dispose();
        Start("", "");
        Assert.Equal("Partner vingerscanner - Identify", form.Text);
        Assert.Equal(6, form.Menu.MenuItems.Count);
    }

    [Fact]
    public void ScannedFingerIsEnrolledUnderTheCursistIdAndWindowHides()
    {
        string scanner = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scanners", "UareU");
        Directory.CreateDirectory(scanner);
        Start("2", "c1");
        File.Copy(Finger(1, 1), Path.Combine(scanner, "1.png"), true);
        Wait(() => Data.Database.Records.Count == 1);
        Assert.Equal("c1", Data.Database.Records.First().Id);
        Assert.False(form.Visible);
        Assert.Equal("Partner vingerscanner - Identify", form.Text);
        Assert.Contains("Template extracted. G: ", Log);
        Assert.Equal("UareU", Input);
        Assert.False(File.Exists(Path.Combine(scanner, "1.png")));
    }

    [Fact]
    public void IdentifyWritesTheIdOrWhyNot()
    {
        Start("2", "c1");
        Open(Finger(1, 1));
        Call("menuModeIdentify_Click", null, EventArgs.Empty);
        Open(Finger(1, 2));
        Assert.Equal("c1", Input);
        Open(Finger(2, 1));
        Assert.Equal("<vingerscan>", Input);
        Open(Finger(0, 1));
        Assert.Equal("<te weinig herkenningspunten>", Input);
    }
}
