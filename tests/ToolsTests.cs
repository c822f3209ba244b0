/*
 * Drives the options dialogs, scanner module choice, generalized enrollment, batch enrollment and
 * the record store through the ProgramTest helpers. Each test checks that a setting reaches the
 * running extractor, matcher, settings or log, or that stored records come back as expected.
 * Dialog controls are fetched by name and set inside the Answer callback, and the dialog is then
 * closed with OK or Cancel. Only after that does the test read Data, Settings or Log. Some tests
 * change Settings.Default before Start so the program starts with that value.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Neurotec.Samples;
using Neurotec.Samples.Properties;
using Xunit;

public class OptionsTests : ProgramTest
{
    /// <summary>
    /// Looks up a direct child control by name and casts it to the requested type; a control of
    /// another type throws InvalidCastException.
    /// </summary>
    private static T Control<T>(Form form, string name) where T : Control
    {
        return (T)form.Controls[name];
    }

    [Fact]
    public void EnrollmentOptionsAreSavedAndReachTheExtractorOnOkOnly()
    {
        Start("2", "");
        Answer<EnrollmentOptionsForm>(() => Call("menuEnrollmentOptions_Click", null, EventArgs.Empty), d =>
        {
            Control<CheckBox>(d, "cbUseQuality").Checked = true;
            Control<NumericUpDown>(d, "nudQualityThreshold").Value = 200;
            // Cancel must leave the extractor untouched even though both controls were changed.
            d.DialogResult = DialogResult.Cancel;
        });
        Assert.False(Data.NFExtractor.UseQuality);
        Answer<EnrollmentOptionsForm>(() => Call("menuEnrollmentOptions_Click", null, EventArgs.Empty), d =>
        {
            Control<CheckBox>(d, "cbUseQuality").Checked = true;
            Control<NumericUpDown>(d, "nudQualityThreshold").Value = 200;
            Control<CheckBox>(d, "cbUseGeneralization").Checked = true;
            Control<Button>(d, "btnOk").PerformClick();
        });
        Assert.True(Data.NFExtractor.UseQuality);
        Assert.Equal(200, Data.NFExtractor.QualityThreshold);
        Assert.True(Settings.Default.FPUseGeneralization);
        // With generalization on, the log shows the impression counter out of 3.
        Assert.Contains("(1 van 3)", Log);
    }

    [Fact]
    public void MatchingOptionsAreHeldToTheirRangesAndReachTheMatcher()
    {
        Settings.Default.FPGPercent = 500;
        Start("", "");
        Answer<MatchingOptionsForm>(() => Call("menuMatchingOptions_Click", null, EventArgs.Empty), d =>
        {
            // The 500 stored before Start shows as 100, and OK writes that clamped value back to
            // the settings.
            Assert.Equal(100, Control<NumericUpDown>(d, "nudGPercent").Value);
            Control<NumericUpDown>(d, "nudThreshold").Value = 90;
            Control<CheckBox>(d, "cbShowAllResults").Checked = true;
            Control<Button>(d, "btnOk").PerformClick();
        });
        Assert.Equal(90, Data.NMatcher.MatchingThreshold);
        Assert.Equal(100, Settings.Default.FPGPercent);
        Assert.True(Settings.Default.ShowAllMatchingResults);
    }

    [Fact]
    public void ChosenScannerModulesAloneAreUsed()
    {
        string scanners = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scanners");
        Directory.CreateDirectory(Path.Combine(scanners, "UareU"));
        Directory.CreateDirectory(Path.Combine(scanners, "Other"));
        Start("2", "c1");
        Answer<ScannerModulesForm>(() => Call("menuScanners_Click", null, EventArgs.Empty), d =>
        {
            CheckedListBox modules = Control<CheckedListBox>(d, "clbModules");
            // Only UareU starts checked; the test swaps the choice to Other.
            Assert.Equal(new[] { "UareU" }, modules.CheckedItems.Cast<string>());
            modules.SetItemChecked(modules.Items.IndexOf("UareU"), false);
            modules.SetItemChecked(modules.Items.IndexOf("Other"), true);
            d.DialogResult = DialogResult.OK;
        });
        Assert.Contains("scanner init Other", Log);
        File.Copy(Finger(1, 1), Path.Combine(scanners, "UareU", "1.png"), true);
        File.Copy(Finger(2, 1), Path.Combine(scanners, "Other", "2.png"), true);
        // An image lands in each folder, yet only one record appears, and the image in the
        // unchosen UareU folder is left in place.
        Wait(() => Data.Database.Records.Count == 1);
        Assert.True(File.Exists(Path.Combine(scanners, "UareU", "1.png")));
        File.Delete(Path.Combine(scanners, "UareU", "1.png"));
        // Directory.Delete without the recursive flag throws on a non-empty folder, so this step
        // also fails if 2.png is still in Other.
        Directory.Delete(Path.Combine(scanners, "Other"));
    }

    [Fact]
    public void GeneralizationEnrollsOneOfSeveralImpressionsAndRefusesDifferentFingers()
    {
        Settings.Default.FPUseGeneralization = true;
        Start("2", "c1");
        Open(Finger(1, 1));
        Open(Finger(1, 2));
        // After two impressions the prompt already asks for the third; the third then yields a
        // single generalized record.
        Assert.Contains("Leg uw vinger op de scanner (3 van 3)", Log);
        Open(Finger(1, 3));
        Assert.Contains("Template generalized, based on image #", Log);
        Assert.Equal(1, Data.Database.Records.Count);
        Call("menuModeEnroll_Click", null, EventArgs.Empty);
        // Three impressions of different fingers: Input still holds "<vingerscan>" and no record
        // is added.
        Open(Finger(2, 1));
        Open(Finger(3, 1));
        Open(Finger(4, 1));
        Assert.Equal("<vingerscan>", Input);
        Assert.Equal(1, Data.Database.Records.Count);
    }

    [Fact]
    public void AboutShowsTheProgramsName()
    {
        Start("", "");
        Assert.Contains("Partner vingerscanner", Answer<Form>(() => Call("btnAboutClick_Click", null, EventArgs.Empty), d => { }));
    }
}

public class BatchEnrollTests : ProgramTest
{
    [Fact]
    public void FilesAreEnrolledUnderTheIdsTheirMacroMakes()
    {
        Start("", "");
        string[] files = { Finger(12, 1), Finger(12, 2), Finger(13, 1), Finger(0, 1) };
        IdsForm ids = new IdsForm();
        ids.FileNames = files;
        ids.Controls["tbMacro"].Text = "$(Number(FileName, 1))";
        // The macro takes the first number in each file name; the expected ids are zero-padded to
        // three digits, so finger 0 gives "000".
        Assert.Equal(new[] { "012", "012", "013", "000" }, ids.Ids);
        // Dropping the closing parenthesis shows a parse error and disables OK.
        ids.Controls["tbMacro"].Text = "$(Number(FileName, 1)";
        Assert.Contains("Missing ')'", ids.Controls["lblError"].Text);
        Assert.False(ids.Controls["btnOk"].Enabled);

        BatchEnrollForm batch = new BatchEnrollForm { FileNames = files, Ids = new[] { "012", "012", "013", "000" } };
        ListView results = null;
        // The dialog is closed only once btnClose is enabled. The third column then holds each
        // file's status, and the finger 0 file fails with TooFewMinutiae, leaving three records.
        Answer<BatchEnrollForm>(() => batch.ShowDialog(), d => { if (d.Controls["btnClose"].Enabled) { results = (ListView)d.Controls["lvFiles"]; d.Close(); } });
        Assert.Equal(new[] { "Enrolled", "Enrolled", "Enrolled", "TooFewMinutiae" }, results.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text));
        Assert.Equal(new[] { "012", "012", "013" }, Data.Database.Records.Select(r => r.Id));

        // A new impression of finger 13 is identified as the batch-enrolled id "013".
        Open(Finger(13, 2));
        Assert.Equal("013", Input);
        DatabaseForm database = new DatabaseForm();
        database.Show();
        ListView records = (ListView)database.Controls["lvRecords"];
        Assert.Equal(3, records.Items.Count);
        // Selecting the third record shows its stored image.
        records.Items[2].Selected = true;
        Assert.NotNull(((PictureBox)database.Controls["pbImage"]).Image);
        database.Close();
    }
}

public class DatabaseTests : ProgramTest
{
    [Fact]
    public void RecordsSurviveReopeningAndDeleteRemovesEveryRecordOfAnId()
    {
        Start("2", "a");
        Open(Finger(1, 1));
        // Two more records reuse the first template without an image, so id "a" now appears twice.
        Data.Database.Records.Add("b", Data.Database.Records["a"].Template, null);
        Data.Database.Records.Add("a", Data.Database.Records["a"].Template, null);
        // A fresh Database reads the records back in insertion order; only the first one has an
        // image.
        Database reopened = new Database();
        Assert.Equal(new[] { "a", "b", "a" }, reopened.Records.Select(r => r.Id));
        Assert.NotNull(reopened.Records.First().GetImage());
        Assert.Null(reopened.Records["b"].GetImage());
        // Delete removes both "a" records, and the indexer returns null for an id with no record.
        reopened.Records.Delete("a");
        Assert.Equal(new[] { "b" }, new Database().Records.Select(r => r.Id));
        Assert.Null(new Database().Records["a"]);
    }

    [Fact]
    public void GOrderingPutsTheNearestGFirst()
    {
        Settings.Default.SearchForDuplicates = false;
        Start("", "");
        foreach (int k in new[] { 1, 2, 3, 4 }) EnrollAs("f" + k, Finger(k, 1));
        int[] g = Data.Database.Records.Select(r => (int)new Neurotec.Biometrics.NFRecord(r.Template).G).ToArray();
        byte[] probe = Data.Database.Records["f3"].Template;
        // GetEnumerator(probe) is expected to yield records by rising distance between their G and
        // the probe's. g[2] is f3's G because records keep enrollment order, so f3 itself, at
        // distance 0, comes first.
        int[] distances = Data.Database.Records.GetEnumerator(probe).Select(r => Math.Abs(new Neurotec.Biometrics.NFRecord(r.Template).G - g[2])).ToArray();
        Assert.Equal("f3", Data.Database.Records.GetEnumerator(probe).First().Id);
        Assert.Equal(distances.OrderBy(d => d), distances);
    }
}
