/*
 * Checks ROC calculation through the program's menu on a small enrolled set, and checks the
 * genuine/impostor distribution math directly on hand-built score counts. RocTests enrolls
 * impressions with the ProgramTest helpers, opens the ROC dialog for each pairing mode and reads
 * the report text. DistributionTests builds two fixed GIDistribution instances, one overlapping
 * and one fully separated. It checks their counts, FAR, FRR, EER, WER and curve points against
 * values worked out by hand.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Neurotec.Samples;
using Neurotec.Samples.Properties;
using Xunit;

public class RocTests : ProgramTest
{
    /// <summary>
    /// Starts the program and enrolls impressions 1..impressions of fingers 1..fingers, giving
    /// every impression of finger k the id "idk"; with 3 and 2 this makes six records under three
    /// ids.
    /// </summary>
    private void EnrollImpressions(int fingers, int impressions)
    {
        Start("", "");
        for (int k = 1; k <= fingers; k++)
        {
            for (int i = 1; i <= impressions; i++) EnrollAs("id" + k, Finger(k, i));
        }
    }

    private string Roc(string menuItem)
    {
        string text = null;
        // Closes the dialog only once its first control holds non-empty text, so the returned text
        // is the finished report rather than an empty box.
        Answer<RocCalculationForm>(() => Call(menuItem, null, EventArgs.Empty), d => { text = d.Controls[0].Text; if (text != "") d.Close(); });
        return text;
    }

    [Fact]
    public void CalculateRocShowsCountsEerAndPoints()
    {
        // Duplicate search is switched off before enrolling, since each id here gets two records
        // from the same finger.
        Settings.Default.SearchForDuplicates = false;
        EnrollImpressions(3, 2);
        string text = Roc("menuROCHalf_Click");
        // Half mode on six records: each id's two impressions form one genuine pair (3), and the
        // remaining 15 - 3 = 12 unordered pairs are impostors.
        Assert.Contains("Genuine pairs: 3. Impostor pairs: 12", text);
        // Removing a space before the percent sign lets the check pass whichever way the
        // percentage is formatted.
        Assert.Contains("EER: 0.00% at threshold", text.Replace(" %", "%"));
        Assert.Contains("Threshold\tFAR\tFRR", text);
        // Full mode counts each pair in both orders, doubling the counts to 6 and 24; minimal mode
        // keeps only 3 impostor pairs.
        Assert.Contains("Genuine pairs: 6. Impostor pairs: 24", Roc("menuROCFull_Click"));
        Assert.Contains("Genuine pairs: 3. Impostor pairs: 3", Roc("menuROCMinimal_Click"));
    }

    [Fact]
    public void EmptyDatabaseGivesNoRoc()
    {
        Start("", "");
        Assert.Contains("Not enough records", Roc("menuROCFull_Click"));
    }
}

public class DistributionTests
{
    // genuine scores 3, 4, 4, 5; impostor scores 1, 1, 2, 3: they overlap at 3
    private static readonly GIDistribution overlapping = new GIDistribution(new[] { 1, 2, 1 }, 3, new[] { 2, 1, 1 }, 1, false);
    // genuine scores 8, 9; impostor scores 1, 2
    private static readonly GIDistribution separate = new GIDistribution(new[] { 1, 1 }, 8, new[] { 1, 1 }, 1, false);

    [Fact]
    public void DistributionCountsScoresAroundAValue()
    {
        Distribution d = overlapping.Genuines;
        Assert.Equal(new[] { 4, 3, 5 }, new[] { d.ValueCount, d.Min, d.Max });
        // Around 4: one score below (3), three at or below, one above (5), three at or above;
        // values outside 3..5 give 0 or the full count of 4.
        Assert.Equal(new[] { 1, 3, 1, 3 }, new[] { d.GetLTCount(4), d.GetLTECount(4), d.GetGTCount(4), d.GetGTECount(4) });
        Assert.Equal(new[] { 0, 4, 0, 4 }, new[] { d.GetLTCount(0), d.GetGTECount(0), d.GetGTCount(10), d.GetLTECount(10) });
        Assert.Equal(0.25, d.CountToProbability(1));
        Assert.True(new Distribution(new int[0], 0).IsEmpty);
        Assert.Throws<ArgumentException>(() => new Distribution(new[] { 1, -1 }, 0));
    }

    [Fact]
    public void FarAndFrrAtAValueAndValuesAtFarAndFrr()
    {
        // FAR is the impostor share at or above the value: at 2 the scores 2 and 3 give 2/4. FRR
        // is the genuine share below it: at 5 the scores 3, 4, 4 give 3/4.
        Assert.Equal(new[] { 0.5, 0.25, 0 }, new[] { overlapping.GetFar(2), overlapping.GetFar(3), overlapping.GetFar(4) });
        Assert.Equal(new[] { 0, 0.25, 0.75 }, new[] { overlapping.GetFrr(3), overlapping.GetFrr(4), overlapping.GetFrr(5) });
        Assert.Equal(2, overlapping.GetValueAtFar(0.5));
        Assert.Equal(4, overlapping.GetValueAtFrr(0.25));
        Assert.Throws<ArgumentOutOfRangeException>(() => overlapping.GetValueAtFar(1.5));
    }

    [Fact]
    public void EerAndWer()
    {
        // At 3, FAR is 0.25 and FRR is 0; the EER of 0.125 is their mean, and the WER of 0.25
        // equals their sum there.
        Assert.Equal(3, overlapping.GetValueAtEer());
        Assert.Equal(0.125, overlapping.GetEer());
        Assert.Equal(0.25, overlapping.GetWer(3));
        // With no overlap, any value from 3 to 8 gives FAR and FRR of 0; the expected 5 lies
        // midway between the impostor maximum 2 and the genuine minimum 8.
        Assert.Equal(5, separate.GetValueAtEer());
        Assert.Equal(0, separate.GetEer());
    }

    [Fact]
    public void FarAgainstFrrPointsOfOverlappingDistributions()
    {
        GIProbabilityValueTriple[] points = overlapping.GetFarAgainstFrrPoints().ToArray();
        // Points cover the overlapping values 3 and 4, pairing FAR(3)=0.25 with FRR(3)=0 and
        // FAR(4)=0 with FRR(4)=0.25.
        Assert.Equal(new[] { 3, 4 }, points.Select(p => p.Value));
        Assert.Equal(new[] { 0.25, 0 }, points.Select(p => p.ImpostorProbability));
        Assert.Equal(new[] { 0, 0.25 }, points.Select(p => p.GenuineProbability));
    }

    [Fact]
    public void PointsOfSeparateDistributionsEnd()
    {
        // Enumerations run on tasks with a 5 second limit, so one that never ends fails the test
        // instead of hanging it. The expected points run from the impostor maximum 2 through the
        // EER value 5 to the genuine minimum 8.
        Task<int[]> points = Task.Run(() => separate.GetFarAgainstFrrPoints().Select(p => p.Value).ToArray());
        Task<int> wer = Task.Run(() => separate.GetWerPoints().Count());
        Task<int> priorWer = Task.Run(() => separate.GetWerPoints(overlapping).Count());
        Assert.True(Task.WaitAll(new Task[] { points, wer, priorWer }, 5000));
        Assert.Equal(new[] { 2, 5, 8 }, points.Result);
        Assert.Equal(3, wer.Result);
        Assert.Equal(3, priorWer.Result);
    }
}
