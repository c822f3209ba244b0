/*
 * Declares the program's per-user settings as typed properties over the string-keyed store of
 * ApplicationSettingsBase. Each property has a default that applies while nothing has been saved.
 * Every form reads and writes the one shared Default instance. Changes are persisted only when a
 * caller invokes Save, as MatchingOptionsForm does on OK.
 */
using System.Configuration;
using System.Drawing;
using Neurotec.Biometrics.Gui;

namespace Neurotec.Samples.Properties
{
    /// <summary>
    /// The program's settings, kept per user. ProgramMode holds MainForm's mode: 1 enroll, 2 verify, 3 identify.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so its members can be used from more than one thread.
        /// Every caller reaches the settings through this single instance.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool FPUseGeneralization
        {
            // Each indexer key must match its property name exactly. A misspelt key throws
            // SettingsPropertyNotFoundException at runtime.
            get { return (bool)this["FPUseGeneralization"]; }
            set { this["FPUseGeneralization"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("3")]
        public int FPGeneralizationTemplates
        {
            get { return (int)this["FPGeneralizationTemplates"]; }
            set { this["FPGeneralizationTemplates"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool SearchForDuplicates
        {
            get { return (bool)this["SearchForDuplicates"]; }
            set { this["SearchForDuplicates"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool SaveImagesToDatabase
        {
            get { return (bool)this["SaveImagesToDatabase"]; }
            set { this["SaveImagesToDatabase"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool FPUseQuality
        {
            get { return (bool)this["FPUseQuality"]; }
            set { this["FPUseQuality"] = value; }
        }

        /// <summary>
        /// Typed as byte, so a quality threshold above 255 cannot be stored; the default is 80.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("80")]
        public byte FPQualityThreshold
        {
            get { return (byte)this["FPQualityThreshold"]; }
            set { this["FPQualityThreshold"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool FPUseG
        {
            get { return (bool)this["FPUseG"]; }
            set { this["FPUseG"] = value; }
        }

        /// <summary>
        /// Edited in MatchingOptionsForm through a field ranging from 1 to 100.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("50")]
        public int FPGPercent
        {
            get { return (int)this["FPGPercent"]; }
            set { this["FPGPercent"] = value; }
        }

        /// <summary>
        /// Edited in MatchingOptionsForm through a 0 to 100 field. RocCalculationForm zeroes only
        /// the matcher's own threshold for the duration of its calculation and leaves this value
        /// unchanged.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("40")]
        public int FPMatchingThreshold
        {
            get { return (int)this["FPMatchingThreshold"]; }
            set { this["FPMatchingThreshold"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool MatchAllDatabase
        {
            get { return (bool)this["MatchAllDatabase"]; }
            set { this["MatchAllDatabase"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ShowAllMatchingResults
        {
            get { return (bool)this["ShowAllMatchingResults"]; }
            set { this["ShowAllMatchingResults"] = value; }
        }

        /// <summary>
        /// The default string "Result" is converted to the ShownImage member of that name when no
        /// saved value exists.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Result")]
        public ShownImage FPShownImage
        {
            get { return (ShownImage)this["FPShownImage"]; }
            set { this["FPShownImage"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool FPShowMinutiae
        {
            get { return (bool)this["FPShowMinutiae"]; }
            set { this["FPShowMinutiae"] = value; }
        }

        /// <summary>
        /// The default "731, 491" is parsed by the type converter for Size into width 731 and
        /// height 491.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("731, 491")]
        public Size NFRecordFromSize
        {
            get { return (Size)this["NFRecordFromSize"]; }
            set { this["NFRecordFromSize"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool NFRecordFormMaximized
        {
            get { return (bool)this["NFRecordFormMaximized"]; }
            set { this["NFRecordFormMaximized"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("3")]
        public int ProgramMode
        {
            get { return (int)this["ProgramMode"]; }
            set { this["ProgramMode"] = value; }
        }
    }
}
