using System;
using Neurotec.Biometrics;
using Neurotec.Samples.Properties;

namespace Neurotec.Samples
{
    /// <summary>
    /// What the forms share: the extractor, the matcher and the database.
    /// </summary>
    public static class Data
    {
        public static NFExtractor NFExtractor { get; set; }
        public static NMatcher NMatcher { get; set; }
        public static Database Database { get; set; }

        /// <summary>Carries the quality check on or off onto the extractor.</summary>
        public static void UpdateNfe()
        {
            NFExtractor.UseQuality = Settings.Default.FPUseQuality;
        }

        /// <summary>Carries the quality threshold onto the extractor.</summary>
        public static void UpdateNfeSettings()
        {
            NFExtractor.QualityThreshold = Settings.Default.FPQualityThreshold;
        }

        /// <summary>The matcher has one setting: its threshold.</summary>
        public static void UpdateNM()
        {
            UpdateNMSettings();
        }

        /// <summary>Carries the matching threshold onto the matcher.</summary>
        public static void UpdateNMSettings()
        {
            NMatcher.MatchingThreshold = Settings.Default.FPMatchingThreshold;
        }

        public static string SizeToString(int size)
        {
            return size < 1024 ? string.Format("{0} B", size) : string.Format("{0:0.0} KB", size / 1024.0);
        }

        public static string TimeToString(TimeSpan time)
        {
            return string.Format("{0:0} ms", time.TotalMilliseconds);
        }
    }

    public enum MatchListType
    {
        Minimal,
        Half,
        Full
    }

    public struct MatchingResult
    {
        public MatchingResult(Record record, int score)
            : this()
        {
            RecordId = record.Id;
            Score = score;
        }

        public string RecordId { get; private set; }
        public int Score { get; private set; }
    }

    public static class Utils
    {
        /// <summary>Template quality (0..255) as a percent.</summary>
        public static int QualityToPercent(byte quality)
        {
            return (quality * 100 + 127) / 255;
        }

        /// <summary>The value held to the control's range.</summary>
        public static decimal Clamp(System.Windows.Forms.NumericUpDown control, decimal value)
        {
            return Math.Max(control.Minimum, Math.Min(control.Maximum, value));
        }
    }
}
