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
        // The first argument "2" starts in Enroll mode and an empty one in Identify; the second
        // argument is the cursist id.
        Start("2", "");
        Assert.Equal("Partner vingerscanner - Enroll", form.Text);
        // The first form is disposed so that the second Start builds a fresh one.
        Dispose();
        Start("", "");
        Assert.Equal("Partner vingerscanner - Identify", form.Text);
        Assert.Equal(6, form.Menu.MenuItems.Count);
    }

    [Fact]
    public void ScannedFingerIsEnrolledUnderTheCursistIdAndWindowHides()
    {
        string scanner = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scanners", "UareU");
        // A picture dropped in a module folder under scanners counts as a scan by that module.
        Directory.CreateDirectory(scanner);
        Start("2", "c1");
        File.Copy(Finger(1, 1), Path.Combine(scanner, "1.png"), true);
        // The scan is picked up asynchronously, so the test waits for the record instead of
        // checking at once.
        Wait(() => Data.Database.Records.Count == 1);
        Assert.Equal("c1", Data.Database.Records.First().Id);
        Assert.False(form.Visible);
        Assert.Equal("Partner vingerscanner - Identify", form.Text);
        Assert.Contains("Template extracted. G: ", Log);
        Assert.Equal("UareU", Input);
        // The scanned file is removed once it has been read.
        Assert.False(File.Exists(Path.Combine(scanner, "1.png")));
    }

    [Fact]
    public void IdentifyWritesTheIdOrWhyNot()
    {
        Start("2", "c1");
        Open(Finger(1, 1));
        Call("menuModeIdentify_Click", null, EventArgs.Empty);
        Open(Finger(1, 2));
        // Input gets the matched id, "<vingerscan>" when nothing matches, and a bracketed reason
        // when the scan is unusable. Finger 0 has too few minutiae.
        Assert.Equal("c1", Input);
        Open(Finger(2, 1));
        Assert.Equal("<vingerscan>", Input);
        Open(Finger(0, 1));
        Assert.Equal("<te weinig herkenningspunten>", Input);
    }
}

public class EnrollVerifyTests : ProgramTest
{
    [Fact]
    public void EnrolledFingerIsRefusedUnderAnotherId()
    {
        Start("2", "c1");
        Open(Finger(1, 1));
        // After an enrollment the form returns to Identify, so Enroll is chosen again.
        Call("menuModeEnroll_Click", null, EventArgs.Empty);
        string messages = Answer<Form>(() => Open(Finger(1, 2)), d => { });
        Assert.Contains("Deze vinger is al eens ingescand, cursistcode: \"c1\"", messages);
        Assert.Equal(1, Data.Database.Records.Count);
    }

    [Fact]
    public void WithoutCursistIdTheIdIsAskedAndCancelEnrollsNothing()
    {
        Start("2", "");
        // Cancel must leave the database empty, and the next scan asks for an id again.
        Answer<EnterIdForm>(() => Open(Finger(1, 1)), d => d.DialogResult = DialogResult.Cancel);
        Assert.Equal(0, Data.Database.Records.Count);
        Answer<EnterIdForm>(() => Open(Finger(1, 1)), d => { d.Id = "c9"; d.DialogResult = DialogResult.OK; });
        Assert.NotNull(Data.Database.Records["c9"]);
    }

    [Fact]
    public void VerifyScoresTheFingerAgainstTheGivenId()
    {
        Start("2", "c1");
        Open(Finger(1, 1));
        Call("menuModeVerify_Click", null, EventArgs.Empty);
        Assert.Equal("Partner vingerscanner - Verify", form.Text);
        Assert.Contains("Vergelijken succes. Score: ", Answer<EnterIdForm>(() => Open(Finger(1, 2)), d => { d.Id = "c1"; d.DialogResult = DialogResult.OK; }));
        Assert.Contains("Vergelijken mislukt", Answer<EnterIdForm>(() => Open(Finger(2, 1)), d => { d.Id = "c1"; d.DialogResult = DialogResult.OK; }));
        // The double space before the quote is part of the message text.
        Assert.Contains("Er is geen afbeelding bij id  \"c2\"", Answer<EnterIdForm>(() => Open(Finger(1, 2)), d => { d.Id = "c2"; d.DialogResult = DialogResult.OK; }));
    }

    [Fact]
    public void LowQualityIsRefusedWhenQualityIsChecked()
    {
        Settings.Default.FPUseQuality = true;
        // A threshold of 255 refuses even a good impression.
        Settings.Default.FPQualityThreshold = 255;
        Start("", "");
        Open(Finger(1, 1));
        Assert.Equal("<te lage kwaliteit>", Input);
    }
}

public class IdentifyTests : ProgramTest
{
    /// <summary>
    /// Only c1 goes through enrollment. c2 to cN are the same template added straight to the
    /// database, so duplicate checks never see them. For example, 3 gives c1, c2 and c3.
    /// </summary>
    private void EnrollCopies(int copies)
    {
        Start("2", "c1");
        Open(Finger(1, 1));
        byte[] template = Data.Database.Records.First().Template;
        for (int i = 2; i <= copies; i++) Data.Database.Records.Add("c" + i, template, null);
    }

    [Fact]
    public void AllMatchingResultsAreShownWhenAsked()
    {
        Settings.Default.ShowAllMatchingResults = true;
        // Matching the whole database keeps scoring after the first hit, so all three copies are
        // listed.
        Settings.Default.MatchAllDatabase = true;
        EnrollCopies(3);
        IdentificationDetailsForm details = null;
        Answer<IdentificationDetailsForm>(() => Open(Finger(1, 2)), d => { details = d; d.Close(); });
        Assert.Equal(new[] { "c1", "c2", "c3" }, details.Results.Select(r => r.RecordId));
        Assert.True(details.Results.All(r => r.Score > 0));
    }

    [Fact]
    public void StopCancelsTheIdentification()
    {
        Settings.Default.SearchForDuplicates = false;
        // Forty records and a probe that matches none keep the search running long enough for Stop
        // to be pressed in the progress form.
        EnrollCopies(40);
        Answer<ProgressForm>(() => Open(Finger(2, 1)), d => d.Controls.OfType<Button>().First().PerformClick());
        Assert.Contains("Identificatie afgebroken", Log);
    }

    [Fact]
    public void UseGMatchesOnlyThePercentNearestInG()
    {
        Settings.Default.FPUseG = true;
        // Only the nearest 50% of the four records by G are matched, so 2 are matched.
        Settings.Default.FPGPercent = 50;
        EnrollCopies(4);
        Open(Finger(2, 1));
        Assert.Contains("Not identified. 2 record(s) matched", Log);
    }
}

public class CommandTests : ProgramTest
{
    /// <summary>
    /// One timer tick must carry out the command file and delete it.
    /// </summary>
    private void Command(string file, string text)
    {
        File.WriteAllText(StartupFile(file), text);
        Call("timer1_Tick", null, EventArgs.Empty);
        Assert.False(File.Exists(StartupFile(file)));
    }

    [Fact]
    public void PartnerCommandFilesAreCarriedOut()
    {
        Start("2", "c1");
        Open(Finger(1, 1));
        Command("vingerscan-functie.txt", "show\n");
        Assert.True(form.Visible);
        Command("vingerscan-functie.txt", "hide\n");
        Assert.False(form.Visible);
        Command("vingerscan-functie.txt", "vinger_inlezen\nc7\n");
        Assert.True(form.Visible);
        Assert.Equal("Partner vingerscanner - Enroll", form.Text);
        Database before = Data.Database;
        Command("vingerscan-functie.txt", "delete\nc1\n");
        // Delete replaces the Database object, so a reference kept from before it no longer shows
        // the current records.
        Assert.NotSame(before, Data.Database);
        Assert.Equal(0, Data.Database.Records.Count);
        // The log text is matched exactly as written, spelling included.
        Assert.Contains("C27 Verwijer vingerscan {c1}", Log);
        Command("stop_vingerscan.txt", "");
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void ExitAndClosingOnlyHideTheWindowButTrayExitEnds()
    {
        Start("2", "c1");
        // Exit from the form menu only hides the window and resets it to Identify. Only the tray's
        // exit disposes it.
        Call("menuExit_Click", null, EventArgs.Empty);
        Assert.False(form.Visible);
        Assert.False(form.IsDisposed);
        Assert.Equal("Partner vingerscanner - Identify", form.Text);
        Call("exitToolStripMenuItem_Click", null, EventArgs.Empty);
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void ViewMenuChangesTheViewAndKeepsItInTheSettings()
    {
        Start("", "");
        NFView view = Field<NFView>(form, "nfView2");
        Call("menuShowImgNone_Click", null, EventArgs.Empty);
        Assert.Equal(ShownImage.None, view.ShownImage);
        Assert.Equal(ShownImage.None, Settings.Default.FPShownImage);
        Call("menuShowImgOriginal_Click", null, EventArgs.Empty);
        Assert.Equal(ShownImage.Original, Settings.Default.FPShownImage);
        Call("menuShowMinutae_Click", null, EventArgs.Empty);
        Assert.False(view.ShowMinutiae);
        Assert.False(Settings.Default.FPShowMinutiae);
        Call("menuItem8_Click", null, EventArgs.Empty);
        Assert.True(Field<RichTextBox>(form, "rtbMain").Visible);
    }
}
