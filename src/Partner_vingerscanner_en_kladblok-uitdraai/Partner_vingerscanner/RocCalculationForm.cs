/*
 * When shown, matches pairs of database records with the matcher's threshold forced to 0. Raw
 * scores are sorted into genuine (same Id) and impostor lists, and each list becomes a histogram.
 * The form then prints the pair counts, the EER and a FAR/FRR table into a read-only text box. The
 * whole calculation runs once, on the UI thread, in the Shown handler, so RocType must be set
 * before the form is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Neurotec.Samples
{
    /// <summary>
    /// Matches the database's records with each other as RocType says and shows the genuine and
    /// impostor counts, the equal error rate and the FAR/FRR points against threshold.
    /// </summary>
    public class RocCalculationForm : Form
    {
        public RocCalculationForm()
        {
            InitializeComponent();
        }

        public MatchListType RocType { get; set; }

        /// <summary>
        /// The pairs to match: Full every ordered pair, Half every unordered pair once, Minimal the
        /// genuine pairs as Half and impostor pairs only between the first records of each id.
        /// </summary>
        private static IEnumerable<KeyValuePair<Record, Record>> GetPairs(IList<Record> records, MatchListType type)
        {
            // Holds one record per Id, the first in list order, and only the Minimal type uses it.
            // For records A1, A2, B1 it is {A1, B1}.
            HashSet<Record> firsts = new HashSet<Record>(records.GroupBy(r => r.Id).Select(g => g.First()));
            for (int i = 0; i < records.Count; i++)
            {
                // Full starts j at 0, so it yields both (a,b) and (b,a). The other types start at
                // i + 1, giving each unordered pair once. With 3 records, Full yields 6 pairs and
                // Half yields 3.
                for (int j = type == MatchListType.Full ? 0 : i + 1; j < records.Count; j++)
                {
                    if (i == j) continue;
                    // For A1, A2, B1, B2, Minimal keeps the genuine pairs (A1,A2) and (B1,B2). Its
                    // only impostor pair is (A1,B1); (A1,B2), (A2,B1) and (A2,B2) are skipped.
                    if (type == MatchListType.Minimal && records[i].Id != records[j].Id
                        && !(firsts.Contains(records[i]) && firsts.Contains(records[j]))) continue;
                    yield return new KeyValuePair<Record, Record>(records[i], records[j]);
                }
            }
        }

        /// <summary>
        /// Slot k of the histogram counts occurrences of the score min + k. For example, scores 5,
        /// 7, 7 give items [1,0,2] with offset 5. An empty list gives an empty distribution with
        /// offset 0.
        /// </summary>
        private static Distribution ToDistribution(List<int> scores)
        {
            if (scores.Count == 0) return new Distribution(new int[0], 0);
            int min = scores.Min();
            int[] items = new int[scores.Max() - min + 1];
            foreach (int score in scores) items[score - min]++;
            return new Distribution(items, min);
        }

        /// <summary>Matches the pairs with the matcher's raw scores (no threshold); same id is genuine.</summary>
        private GIDistribution Calculate()
        {
            List<int> genuines = new List<int>(), impostors = new List<int>();
            // The configured threshold is saved and set to 0 so the scores come back raw. The
            // finally block restores it even if a Verify call throws.
            int threshold = Data.NMatcher.MatchingThreshold;
            Data.NMatcher.MatchingThreshold = 0;
            try
            {
                // ToList takes a snapshot that GetPairs can index. Because GetPairs is lazy, each
                // pair is generated just before it is matched.
                foreach (KeyValuePair<Record, Record> pair in GetPairs(Data.Database.Records.ToList(), RocType))
                {
                    Neurotec.Biometrics.NMMatchDetails details;
                    int score = Data.NMatcher.Verify(pair.Key.Template, pair.Value.Template, out details);
                    (pair.Key.Id == pair.Value.Id ? genuines : impostors).Add(score);
                }
            }
            finally
            {
                Data.NMatcher.MatchingThreshold = threshold;
            }
            return new GIDistribution(ToDistribution(genuines), ToDistribution(impostors), false);
        }

        private void RocCalculationForm_Shown(object sender, EventArgs e)
        {
            // Setting the wait cursor and processing pending messages lets the form paint before
            // Calculate blocks the UI thread.
            UseWaitCursor = true;
            Application.DoEvents();
            GIDistribution distribution = Calculate();
            UseWaitCursor = false;
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("ROC ({0}) over {1} record(s){2}", RocType, Data.Database.Records.Count, Environment.NewLine);
            sb.AppendFormat("Genuine pairs: {0}. Impostor pairs: {1}{2}", distribution.Genuines.ValueCount, distribution.Impostors.ValueCount, Environment.NewLine);
            // The EER and the FAR/FRR table are produced only when IsEmpty is false; otherwise
            // only the explanatory message is added.
            if (distribution.IsEmpty)
            {
                sb.Append("Not enough records: both genuine and impostor pairs are needed.");
            }
            else
            {
                sb.AppendFormat("EER: {0:P2} at threshold {1}{2}{2}", distribution.GetEer(), distribution.GetValueAtEer(), Environment.NewLine);
                sb.AppendLine("Threshold\tFAR\tFRR");
                foreach (GIProbabilityValueTriple point in distribution.GetFarAgainstFrrPoints())
                {
                    sb.AppendFormat("{0}\t{1:P2}\t{2:P2}{3}", point.Value, point.ImpostorProbability, point.GenuineProbability, Environment.NewLine);
                }
            }
            tbResult.Text = sb.ToString();
            // Clears any selection and places the caret at the start of the text.
            tbResult.Select(0, 0);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.tbResult = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // tbResult
            // 
            this.tbResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbResult.Multiline = true;
            this.tbResult.Name = "tbResult";
            this.tbResult.ReadOnly = true;
            this.tbResult.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbResult.TabIndex = 0;
            // 
            // RocCalculationForm
            // 
            this.ClientSize = new System.Drawing.Size(392, 330);
            this.Controls.Add(this.tbResult);
            this.MinimizeBox = false;
            this.Name = "RocCalculationForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Calculate ROC";
            this.Shown += new System.EventHandler(this.RocCalculationForm_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private TextBox tbResult;
    }
}
