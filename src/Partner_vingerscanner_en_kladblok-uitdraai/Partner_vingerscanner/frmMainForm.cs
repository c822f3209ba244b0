/*
 * Runs a fingerprint scanner window that enrolls, verifies or identifies fingerprints and reports
 * each outcome to another desktop program. It does this by writing text files in the application
 * folder and sending WM_COMMAND messages to the window that FindPartner locates. Images from a
 * scanner or from a file both go through OnImage, which extracts a template, can generalize
 * several captures into one, and then hands off to doEnroll, doVerify or doIdentify by mode. The
 * shared Data members hold the extractor, the matcher and the record database. MainForm_Load
 * creates them before InitScanners starts capturing. A 500 ms timer polls for command files, and
 * closing the window only hides it unless lOKtoClose has been set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using Neurotec.Biometrics;
using Neurotec.Biometrics.Gui;
using Neurotec.DeviceManager;
using Neurotec.Gui;
using Neurotec.Images;
using Neurotec.Samples.Properties;
using WMP_RemoteControl;
using System.Linq;

namespace Neurotec.Samples
{
    public class MainForm : Form
    {
        /// <summary>
        /// End colours passed to GetGrayscaleColorWrapper when OnImage turns the processed
        /// grayscale clone into the coloured result bitmap shown in nfView2.
        /// </summary>
        private static readonly NRgb resultImageMinColor = new NRgb(0x00, 0xE6, 0x00);
        private static readonly NRgb resultImageMaxColor = new NRgb(0xFF, 0xFF, 0xFF);

        /// <summary>
        /// Win32 WM_COMMAND code. Each event sent to the window found by FindPartner uses this code
        /// with one of the wParam/lParam pairs below, and the two values of a pair are always sent
        /// together.
        /// </summary>
        private const uint WM_COMMAND = 0x0111;
        /// <summary>
        /// Sent at the end of scanner_ImageScanned, after input.txt has been rewritten with the
        /// scanner id or the retry marker.
        /// </summary>
        private const long WPARAM_VINGERSCAN_GELEZEN = 0x80018004L;
        private const long LPARAM_VINGERSCAN_GELEZEN = 0x8004L;
        /// <summary>
        /// Sent whenever a result or failure text has just been written to input.txt, by OnImage
        /// (extraction or generalization failure) and by doIdentify (record id or
        /// "&lt;vingerscan&gt;").
        /// </summary>
        private const long WPARAM_VINGERSCAN_RESULTAAT = 0x80018005L;
        private const long LPARAM_VINGERSCAN_RESULTAAT = 0x8005L;
        /// <summary>
        /// Sent only by doEnroll, after the new record has been added and the form has switched
        /// back to identify mode and been hidden.
        /// </summary>
        private const long WPARAM_VINGERSCAN_KLAAR = 0x80018006L;
        private const long LPARAM_VINGERSCAN_KLAAR = 0x8006L;

        /// <summary>
        /// Prefix of the window title; setStatus appends the current status or mode name to it.
        /// </summary>
        private const String appName = "Partner vingerscanner - ";
        /// <summary>
        /// The capture currently shown and offered by the Save image menu; in generalization it is
        /// replaced by the image the generalizer chose.
        /// </summary>
        private NGrayscaleImage image;
        /// <summary>
        /// Processed clone produced by extraction; the Save result image menu saves this one.
        /// </summary>
        private NGrayscaleImage resultImage;
        /// <summary>
        /// Last extracted or generalized template, read through the Template property by doEnroll,
        /// doVerify and doIdentify; Clear resets it to null.
        /// </summary>
        private NFRecord template;
        /// <summary>
        /// Replaced by InitScanners, which first stops and disposes the previous manager; disposed
        /// again in NFRecordForm_FormClosed.
        /// </summary>
        private FPScannerMan scannerMan;

        /// <summary>
        /// Module names reported by FPScannerMan.GetAvailableModules, split on ';', offered in the
        /// scanner selection dialog.
        /// </summary>
        private String[] availableScannerModules;
        /// <summary>
        /// Semicolon-separated module list handed to FPScannerMan; menuScanners_Click replaces it
        /// only when the user picks a different list.
        /// </summary>
        private String selectedScannerModules = "SecuGenHFDU04;UareU;UareU32";
        /// <summary>
        /// Decides which action OnImage runs once enough images are collected; set only through
        /// setMode.
        /// </summary>
        private ProgramMode mode;
        /// <summary>
        /// Id under which the next enrollment is stored. It comes from the constructor or from the
        /// vinger_inlezen command; when empty, doEnroll asks for it, and after each enrollment it
        /// is reset to empty.
        /// </summary>
        private String cCursistcode;

        /// <summary>
        /// Stored in Settings.ProgramMode as its int value and cast back in MainForm_Load. Values
        /// start at 1, so an int of 0 matches no mode there.
        /// </summary>
        private enum ProgramMode
        {
            Enroll = 1,
            Verify,
            Identify
        }

        private OpenFileDialog openFileDialog;
        private SaveFileDialog saveFileDialog;
        /// <summary>
        /// The body is empty, so the LogDebug calls in the constructor, MainForm_Load and
        /// menuModeIdentify_Click produce no output.
        /// </summary>
        private static void LogDebug(String text)
        {
        }
  
        #region VingerscannerPriveria

        /// <summary>
        /// Gate for MainForm_FormClosing: while false, every close request is cancelled and the
        /// window is only hidden. The stop file and the tray Exit item set it before closing.
        /// </summary>
        protected bool lOKtoClose = false;

        /// <summary>
        /// Overwrites input.txt in the startup folder with the given text (StreamWriter without
        /// append replaces the file). The other program reads the text after one of the WM_COMMAND
        /// messages is sent.
        /// </summary>
        private static void set_vingerscan_input(String cInput)
        {
            System.IO.StreamWriter outfile = new System.IO.StreamWriter(Application.StartupPath + "\\input.txt");
            outfile.Write(cInput);
            outfile.Close();
           

        }

        /// <summary>
        /// initMode "1" starts hidden in identify mode, "2" starts in enroll mode, "4" leaves the
        /// mode to MainForm_Load, and any other value means identify. cID becomes the enrollment
        /// id.
        /// </summary>
        public MainForm(String initMode, String cID)
        {
            // The form starts minimized whatever the mode, so the scanner can run in the
            // background until a show command arrives.
            WindowState = FormWindowState.Minimized;
            if (initMode == "1")
            {   LogDebug("Mainform 1 mode 1, hide");
                Visible = false;
            }

            LogDebug("Mainform 2 initializecomponent");
            InitializeComponent();

            // The mode handlers also write Settings.Default.ProgramMode, and MainForm_Load later
            // switches on that setting, so the choice made here is the one Load applies again. For
            // "4" Load uses whatever mode was saved before.
            switch( initMode)
            {
                case "1":
                   LogDebug("Mainform 3 mode identify");
                  mode = ProgramMode.Identify;
                  menuModeIdentify_Click(null, null);
                  break;
                case "2":
                   LogDebug("Mainform 4 mode enroll");
                    mode = ProgramMode.Enroll;
                    menuModeEnroll_Click(null, null);
                    break;
                case "4":
                    break;
                default:  // normaal gedrag
                    LogDebug("Mainform 5 default identify");
                    mode = ProgramMode.Identify;
                    menuModeIdentify_Click(null, null);
                    break;
            }

            LogDebug("Mainform 6 set id " + cID);
            // Stored after the mode switch; the mode handlers only reset image state, so the id
            // survives to the first enrollment.
            cCursistcode = cID;

        }





        #region scanners

        /// <summary>
        /// Called for a scanner plugged in after start-up. It gets the same event handlers and
        /// capture start as the scanners found by InitScanners.
        /// </summary>
        private void scannerMan_ScannerAdded(object sender, FPScannerManScannerEventArgs e)
        {
            LogLine("Scanner plugged: {0}", false, "C01", getId(e.Scanner.Id));
          
                OnNewScanner(e.Scanner);
            
        }

        /// <summary>
        /// Only logged; the scanner's event handlers stay attached.
        /// </summary>
        private void scannerMan_ScannerRemoved(object sender, FPScannerManScannerEventArgs e)
        {
            LogLine("Scanner unplugged: {0}", false, "C02", getId(e.Scanner.Id));
        }

        /// <summary>
        /// The handlers are attached before StartCapturing, so no placement or image event is
        /// missed. A start failure is logged and shown, and the scanner stays without capture.
        /// </summary>
        private void OnNewScanner(FPScanner scanner)
        {
            scanner.IsCapturingChanged += new EventHandler(scanner_IsCapturingChanged);
            scanner.FingerPlaced += new EventHandler(scanner_FingerPlaced);
            scanner.FingerRemoved += new EventHandler(scanner_FingerRemoved);
            scanner.ImageScanned += new FPScannerImageScannedEventHandler(scanner_ImageScanned);

            try
            {
                scanner.StartCapturing();
            }
            catch (Exception ex)
            {
                String error = String.Format(
                    "Probleem bij het starten van de vingerscanner {0}: {1}",
                    getId(scanner.Id), ex.Message);
                LogLine(error, false, "C03");
                MessageBox.Show(error, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Only logs the state change; capture is not restarted here.
        /// </summary>
        void scanner_IsCapturingChanged(object sender, EventArgs e)
        {
            FPScanner scanner = (FPScanner)sender;
            if (scanner.IsCapturing)
                LogLine("Scanner {0} started capturing", false, "C04", getId(scanner.Id));
            else
                LogLine("Scanner {0} stopped capturing", false, "C05", getId(scanner.Id));
        }

        void scanner_FingerPlaced(object sender, EventArgs e)
        {
            FPScanner scanner = (FPScanner)sender;
            LogLine("Finger placed onto scanner {0}", false, "C06", getId(scanner.Id));


        }

        void scanner_FingerRemoved(object sender, EventArgs e)
        {
            FPScanner scanner = (FPScanner)sender;

            LogLine("Finger removed from scanner {0}", false, "C07", getId(scanner.Id));

        }

        /// <summary>
        /// Handles one captured image. It clears gevonden.txt, records which scanner was used, and
        /// runs the full OnImage pipeline. It then writes the scanner id to input.txt and sends the
        /// "read" message to the other program.
        /// </summary>
        void scanner_ImageScanned(object sender, FPScannerImageScannedEventArgs ea)
        {

            LogLine("Scanner_ImageScanned", false, "2011112401");

            FPScanner scanner = (FPScanner)sender;

            // StartupPath may or may not end with a backslash, so one is added only when missing
            // before the file name is appended.
            String filenaam;
            filenaam = Application.StartupPath;
            if (!(filenaam.Substring(filenaam.Length - 1, 1).Equals("\\")))
            {
                filenaam += "\\";
            }
            filenaam += "gevonden.txt";
            System.IO.FileInfo f = new System.IO.FileInfo(filenaam);
            // gevonden.txt is removed at the start of every scan, so a copy left by an earlier
            // scan never remains after a new one.
            if (f.Exists)
            {f.Delete();}

            try
            {
                filenaam = Application.StartupPath;
                if (!(filenaam.Substring(filenaam.Length - 1, 1).Equals("\\")))
                {
                    filenaam += "\\";
                }
                filenaam += "vingerscan-scanner.txt";

                // vingerscan-scanner.txt is recreated on each scan and holds only the short
                // scanner id from getId.
                System.IO.FileStream file = new System.IO.FileStream(filenaam, FileMode.Create);
                System.IO.StreamWriter strwriter = new System.IO.StreamWriter(file);
                strwriter.Write(getId(scanner.Id));
                strwriter.Close();
                file.Close();

                // OnImage keeps and later disposes the image it gets, so it receives a clone
                // rather than the event's own image.
                OnImage((NGrayscaleImage)ea.Image.Clone(), String.Format("Image scanned from scanner {0}", getId(scanner.Id)), false);

                // Runs after OnImage, which may already have written a result to input.txt and
                // sent the result message. This line then replaces the file content with the
                // scanner id.
                set_vingerscan_input( getId(scanner.Id ) );
            }
            catch( Exception )
            {
                LogLine("Het inscannen is niet goed gedaan, nieuwe poging?", false, "C08");
                set_vingerscan_input("<vingerscan_opnieuw>");
            }


                // The read message is sent on both the success and the failure path, once
                // input.txt holds either the scanner id or the retry marker.
                int intptr = this.FindPartner();
                Win32.SendMessage(intptr, WM_COMMAND, WPARAM_VINGERSCAN_GELEZEN, LPARAM_VINGERSCAN_GELEZEN);

        }
        #endregion

        /// <summary>
        /// Keeps the Save image menu enabled only while a capture is held.
        /// </summary>
        void OnImageChanged()
        {
            menuSaveImage.Enabled = image != null;
        }

        /// <summary>
        /// Keeps the Save result image menu enabled only while a processed image is held.
        /// </summary>
        void OnResultImageChanged()
        {
            menuSaveResultImage.Enabled = resultImage != null;
        }

        /// <summary>
        /// Clears both views and drops the current image references without disposing them. The
        /// per-slot arrays still own those images, which is why OnImage can call this between
        /// captures of one series.
        /// </summary>
        private void ClearView()
        {
            nfView1.Image = null;
            nfView1.ResultImage = null;
            nfView1.Template = null;
            nfView1.Tree = null;

            nfView2.Image = null;
            nfView2.ResultImage = null;
            nfView2.Template = null;
            nfView2.Tree = null;

            image = null;
            resultImage = null;
            
            OnImageChanged();
            OnResultImageChanged();
        }

        /// <summary>
        /// Starts a new capture series. It disposes everything held in the per-slot arrays and
        /// sizes them for the current mode, then resets the collected count and the template and
        /// shows the waiting prompt.
        /// </summary>
        private void Clear()
        {
            ClearView();

            Settings settings = Settings.Default;
            // Enroll mode with generalization collects FPGeneralizationTemplates images before
            // acting; every other case needs one. For example, a setting of 3 gives three slots,
            // and identify mode always gives 1.
            count = enrollMode && settings.FPUseGeneralization ? settings.FPGeneralizationTemplates : 1;

            // The old slots are disposed before the arrays are replaced; entries of templates are
            // not disposed here.
            foreach (NGrayscaleImage i in images) if (i != null) i.Dispose();
            foreach (NGrayscaleImage i in resultImages) if (i != null) i.Dispose();
            foreach (Bitmap i in bitmaps) if (i != null) i.Dispose();
            foreach (Bitmap i in resultBitmaps) if (i != null) i.Dispose();

            images = new NGrayscaleImage[count];
            resultImages = new NGrayscaleImage[count];
            bitmaps = new Bitmap[count];
            resultBitmaps = new Bitmap[count];
            templates = new NFRecord[count];
            availableCount = 0;



            // template is cleared, but nfView2.Template was already set to null by ClearView.
            template = null;

            LogWait();
        }

        #region Enroll mode

        /// <summary>
        /// Starts true, and setMode sets it from the chosen mode; Clear reads it to size the
        /// capture series.
        /// </summary>
        private bool enrollMode = true;

        /// <summary>
        /// Setting the property always runs Clear, even when the value does not change, so any
        /// series in progress is discarded.
        /// </summary>
        public bool EnrollMode
        {
            get { return enrollMode; }
            set
            {
                enrollMode = value;
                OnEnrollModeChanged();
            }
        }

        void OnEnrollModeChanged()
        {
            Clear();

        }
        #endregion

        /// <summary>
        /// One slot per capture of the current series, indexed by availableCount. OnImage disposes
        /// an old slot before refilling it, and Clear disposes all of them.
        /// </summary>
        NGrayscaleImage[] images = new NGrayscaleImage[0];
        NGrayscaleImage[] resultImages = new NGrayscaleImage[0];
        Bitmap[] bitmaps = new Bitmap[0];
        Bitmap[] resultBitmaps = new Bitmap[0];
        NFRecord[] templates = new NFRecord[0];
        /// <summary>
        /// Number of captures needed before OnImage acts, from Clear: FPGeneralizationTemplates or
        /// 1.
        /// </summary>
        int count = 0;
        /// <summary>
        /// Number of slots already filled with a successfully extracted capture. It only grows
        /// after extraction succeeds, so a failed capture is retried into the same slot.
        /// </summary>
        int availableCount = 0;

        public NFRecord Template { get { return template; } }



        /// <summary>
        /// Shows the image, extracts a template from a clone, and stores the capture in slot
        /// availableCount. When the series is complete it generalizes if needed and runs the mode
        /// action. Extraction and generalization failures are written to input.txt and sent as a
        /// result message.
        /// </summary>
        void OnImage(NGrayscaleImage image, string logText, bool fromFile)
        {
            // A full series means this image starts a new one, so everything is disposed.
            // Otherwise only the views are cleared and earlier captures of the series are kept.
            if (availableCount == count)
            {
                Clear();
            }
            else
            {
                ClearView();
            }

            LogLine(logText, true, "C09");

            // A file image gets one log line, a scanner image gets the same text logged twice.
            if (!fromFile)
                LogLine(logText, false, "C10");
            LogLine("Size: {0}x{1}. Resolution: {2}x{3} dpi", true, "C11",
                image.Width, image.Height, image.HorzResolution, image.VertResolution);

            // The slot may still hold an image from a retry at the same index, so it is disposed
            // before being replaced.
            if (images[availableCount] != null)
                images[availableCount].Dispose();
            images[availableCount] = image;

            this.image = image;

            if (bitmaps[availableCount] != null)
                bitmaps[availableCount].Dispose();
            bitmaps[availableCount] = image.ToBitmap();
            nfView1.Image = bitmaps[availableCount];
            nfView2.Image = bitmaps[availableCount];
            OnImageChanged();

            // The wait cursor is cleared on every path that leaves the extraction block, including
            // both failure returns.
            UseWaitCursor = true;

            // Extraction works on a clone, which then becomes the processed result image; the
            // original stays as the displayed capture.
            NGrayscaleImage clone = (NGrayscaleImage)image.Clone();

            Stopwatch stopwatch = Stopwatch.StartNew();
            NfeExtractionStatus status;
            try
            {
                template = Data.NFExtractor.Extract(clone, NFPosition.Unknown, NFImpressionType.LiveScanPlain, out status);
                // On any status other than TemplateCreated the capture is rejected. availableCount
                // is left unchanged, so the next image fills the same slot.
                if (status != NfeExtractionStatus.TemplateCreated)
                {
                    string vinger_tekst = status.ToString();
                    // Three known statuses become fixed marker texts for the other program; any
                    // other status is sent as its enum name.
                    if (status.Equals(NfeExtractionStatus.MatchingFailed))
                    {
                        vinger_tekst = "<vingerscan>";
                    }
                    else if (status.Equals(NfeExtractionStatus.QualityCheckFailed))
                    {
                        vinger_tekst = "<te lage kwaliteit>";
                    }
                    else if (status.Equals(NfeExtractionStatus.TooFewMinutiae))
                    {
                        vinger_tekst = "<te weinig herkenningspunten>";
                    }
                    string error = String.Format("Inlezen vingerscan mislukt: {0}", vinger_tekst);
                    LogLine(error, true, "C12");
                    UseWaitCursor = false;
                    clone.Dispose();

                    // The failure text goes to input.txt before the result message is sent.
                    set_vingerscan_input(vinger_tekst);
                    int intptr = this.FindPartner();
                    Win32.SendMessage(intptr, WM_COMMAND, WPARAM_VINGERSCAN_RESULTAAT, LPARAM_VINGERSCAN_RESULTAAT);

                    return;
                }
            
            }
            catch (Exception ex)
            {
                String error = String.Format("Inlees fout: {0}", ex.Message);
                LogLine(error, true, "C13");
                UseWaitCursor = false;
                clone.Dispose();
                MessageBox.Show(error, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            stopwatch.Stop();
            UseWaitCursor = false;

            // The processed clone takes the slot's result image, disposing whatever a previous
            // attempt left there.
            if (resultImages[availableCount] != null)
                resultImages[availableCount].Dispose();
            resultImages[availableCount] = clone;

            resultImage = clone;
            // The coloured wrapper is only needed to build the bitmap, so it is disposed right
            // after; the bitmap is kept in the slot.
            using (NImage temp = NImages.GetGrayscaleColorWrapper(clone, resultImageMinColor, resultImageMaxColor))
            {
                if (resultBitmaps[availableCount] != null)
                    resultBitmaps[availableCount].Dispose();
                resultBitmaps[availableCount] = temp.ToBitmap();
            }

            // The slot keeps its own copy of the template for generalization, while template
            // itself goes to nfView2, which owns and later disposes it.
            templates[availableCount] = (NFRecord)template.Clone();
            nfView2.ResultImage = resultBitmaps[availableCount];
            if (nfView2.Template != null) nfView2.Template.Dispose();
            nfView2.Template = template;

            OnResultImageChanged();

            // A null template from a TemplateCreated status is reported as low quality and sent
            // like an extraction failure.
            if (template == null)
            {
                String error = "Vingerscan heeft een te lage kwaliteit";
                LogLine(error, true, "C14");
                set_vingerscan_input("<te lage kwaliteit>");
                int intptr = this.FindPartner();
                Win32.SendMessage(intptr, WM_COMMAND, WPARAM_VINGERSCAN_RESULTAAT, LPARAM_VINGERSCAN_RESULTAAT);
            }
            else
            {
                Settings settings = Settings.Default;

                // The quality part is added only when the extractor uses quality, and the
                // percentage comes from Utils.QualityToPercent divided by 100 so that the P0
                // format shows it correctly.
                LogLine("Template extracted{0}. G: {1}. Size: {2}. Time: {3}", true, "C15",
                    Data.NFExtractor.UseQuality ? string.Format(". Quality: {0:P0}", Utils.QualityToPercent(template.Quality) / 100.0) : null,
                    template.G, Data.SizeToString(template.Save().Length), Data.TimeToString(stopwatch.Elapsed));

                // Counting happens only after a successful extraction. Example with count 3: after
                // the third good image availableCount becomes 3 and the series is acted on.
                availableCount++;
                if (availableCount == count)
                {
                    lblWaitingForImg.Text = "Leg uw vinger op de scanner a.u.b.";

                    // Generalization merges all collected templates into one. index names the
                    // capture that the views and the image fields switch to.
                    if (enrollMode && settings.FPUseGeneralization)
                    {
                        Stopwatch s = Stopwatch.StartNew();
                        int index;
                        try
                        {
                            template = Data.NFExtractor.Generalize(templates, out status, out index);
                        }
                        catch (Exception ex)
                        {
                            String error = String.Format("Generalisatie fout: {0}", ex.Message);
                            LogLine(error, true, "C16");
                            MessageBox.Show(error, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // A generalization exception returns after a dialog, without writing
                            // input.txt or sending a message.
                            return;
                        }
                        s.Stop();

                        // Failure statuses are mapped to the same marker texts as single-image
                        // extraction and sent as a result.
                        if (status != NfeExtractionStatus.TemplateCreated)
                        {
                            string vinger_tekst = status.ToString();
                            if (status.Equals(NfeExtractionStatus.MatchingFailed))
                            {
                                vinger_tekst = "<vingerscan>";
                            }
                            else if (status.Equals(NfeExtractionStatus.QualityCheckFailed))
                            {
                                vinger_tekst = "<te lage kwaliteit>";
                            }
                            else if (status.Equals(NfeExtractionStatus.TooFewMinutiae))
                            {
                                vinger_tekst = "<te weinig herkenningspunten>";
                            }
                            string error = "Generalisatie mislukt: " + vinger_tekst;
                            LogLine(error, true, "C17");
                            set_vingerscan_input(vinger_tekst);
                            int intptr = this.FindPartner();
                            Win32.SendMessage(intptr, WM_COMMAND, WPARAM_VINGERSCAN_RESULTAAT, LPARAM_VINGERSCAN_RESULTAAT);
                            return;
                        }

                        LogLine("Template generalized, based on image #{0}{1}. G: {2}. Size: {3}. Time {4}", true, "C18",
                            index + 1,
                            Data.NFExtractor.UseQuality ? string.Format(". Quality: {0:P0}", Utils.QualityToPercent(template.Quality) / 100.0) : null,
                            template.G, Data.SizeToString(template.Save().Length), Data.TimeToString(s.Elapsed));

                        // The views and image fields switch to the capture the generalizer chose,
                        // and nfView2's template is replaced by the generalized one.
                        nfView1.Image = bitmaps[index];
                        nfView2.Image = bitmaps[index];
                        nfView2.ResultImage = resultBitmaps[index];
                        nfView2.Template.Dispose();
                        nfView2.Template = template;

                        this.image = images[index];
                        resultImage = resultImages[index];

                        OnImageChanged();
                        OnResultImageChanged();
                    }

                    // The mode action runs only once the series is complete; before that LogWait
                    // asks for the next image.
                    switch (mode)
                    {
                        case ProgramMode.Enroll:
                            doEnroll(image);
                            break;
                        case ProgramMode.Identify:
                            doIdentify();
                            break;
                        case ProgramMode.Verify:
                            doVerify();
                            break;
                    }
                }
                else
                {
                    LogWait();
                }
            }
        }

        /// <summary>
        /// Adds the current template to the database under cCursistcode. It first checks for
        /// duplicates when enabled and asks for an id when none is set. It then returns to hidden
        /// identify mode and sends the done message.
        /// </summary>
        private void doEnroll(NImage image)
        {
          
            Settings settings = Settings.Default;
            // The duplicate check stops at the first record with a non-zero score (matchAll false)
            // and keeps no non-matching results.
            if (settings.SearchForDuplicates)
            {
                List<MatchingResult> results;
                TimeSpan matchTime, seTime;
                int matchedCount, countThreshold;
                bool canceled;
                MatchingResult? identified = Identify(Template.Save(), false, false, out matchedCount, out countThreshold, out results, out matchTime, out seTime, out canceled);

                if (canceled)
                {
                    LogLine("Enrollment canceled", true, "C19");
                    return;
                }

                // A duplicate ends enrollment with only a dialog; cCursistcode is kept, and the
                // other program gets no message.
                if (identified != null)
                {
                    MessageBox.Show(String.Format("Deze vinger is al eens ingescand, cursistcode: \"{0}\"", identified.Value.RecordId), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

            }
            
            // An empty id opens the dialog; cancelling it ends enrollment without storing anything
            // or sending a message.
            if (cCursistcode == "")
            {
                EnterIdForm idForm = new EnterIdForm();
                idForm.setText("Enter template Id for enrollment");
                idForm.Id = "";
                if (idForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    idForm.Dispose();
                    return;
                }
                cCursistcode = idForm.Id;
                idForm.Dispose();

            }


            // The image is stored only when SaveImagesToDatabase is set; the image passed in is
            // the image field from OnImage.
            Data.Database.Records.Add(cCursistcode, Template.Save(), 
                Settings.Default.SaveImagesToDatabase ? image : null);
            cCursistcode = "";

            // Switching to identify mode runs Clear through setMode, so the next capture is a
            // single identification image.
            menuModeIdentify_Click(null, null);
            Visible = false;

            int intptr = this.FindPartner();
            Win32.SendMessage(intptr, WM_COMMAND, WPARAM_VINGERSCAN_KLAAR, LPARAM_VINGERSCAN_KLAAR);
           
        }

        /// <summary>
        /// Asks for a record id and compares the current template with that record's template only.
        /// The score and the time are shown and logged; nothing is sent to the other program.
        /// </summary>
        private void doVerify()
        {
            EnterIdForm idForm = new EnterIdForm();
            idForm.setText("Enter template Id for verification");
            idForm.Id = "";
            if (idForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                idForm.Dispose();
                return;
            }
            string cursistcode = idForm.Id;
            idForm.Dispose();

            // A record that cannot be found is reported in a dialog and verification stops.
            Record record = Data.Database.Records[cursistcode];
            if (record == null)
            {
                MessageBox.Show(String.Format("Er is geen afbeelding bij id  \"{0}\" in de database", cursistcode), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Stopwatch stopwatch = Stopwatch.StartNew();
            int score;
            NMMatchDetails details;
            try
            {
                score = Data.NMatcher.Verify(Template.Save(), record.Template, out details);
            }
            catch (Exception ex)
            {
                MessageBox.Show(String.Format("Probleem bij vergelijken afbeeldingen: {0}", ex.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            stopwatch.Stop();
            // A score of 0 is reported as a failed comparison, and any other score as success with
            // that score.
            string s = String.Format("Vergelijken {0}. Tijd: {1}", score == 0 ? "mislukt" : String.Format("succes. Score: {0}", score), Data.TimeToString(stopwatch.Elapsed));
            MessageBox.Show(s, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            LogLine(s, true, "C20");
        }

        /// <summary>
        /// Searches the database for the current template and writes the found record id, or
        /// "&lt;vingerscan&gt;" when nothing matched, to input.txt. It then sends the result
        /// message and logs a summary with speeds.
        /// </summary>
        private void doIdentify()
        {
        
            Settings settings = Settings.Default;
            List<MatchingResult> results;
            TimeSpan matchTime, seTime;
            int total = Data.Database.Records.Count;
            int matchedCount, countThreshold;
            bool useG = settings.FPUseG;
            bool canceled = false;
            MatchingResult? identified;
            try
            {
                // Identify can throw ApplicationException from the matcher. That is shown with a
                // "1" prefixed caption and nothing is sent to the other program.
                identified = Identify(Template.Save(), settings.MatchAllDatabase, settings.ShowAllMatchingResults,
                    out matchedCount, out countThreshold, out results, out matchTime, out seTime, out canceled);
                if (canceled)
                {
                    LogLine("Identificatie afgebroken", true, "C21");
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "1" + Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
               
                return;
            }

            String s;

            // matchedCount is 0 when no record was compared at all, for example with an empty
            // database. In that case "<vingerscan>" is sent without speed figures.
            if (matchedCount == 0)
            {
                s = "Niet geïdentificeerd. Geen bijbehorende vingerscan gevonden";


                set_vingerscan_input("<vingerscan>");
                int intptr = this.FindPartner();
                Win32.SendMessage(intptr, WM_COMMAND, WPARAM_VINGERSCAN_RESULTAAT, LPARAM_VINGERSCAN_RESULTAAT);
            }
            else
            {
                s = identified == null ? "Not identified" : String.Format("Identified: \"{0}\"", identified.Value.RecordId);
                // Speed is compared records per second of pure matching time; for example 200
                // records in 50 ms gives 200 * 1000 / 50 = 4000. The effective speed uses the
                // whole database count, and it is added only when G filtering was on and the
                // search stopped early or found a match.
                s += String.Format(". {0} record(s) matched. Speed: {1} record(s) per second{2}. Start/end time: {3}",
                    matchedCount, Math.Round(matchedCount * 1000 / matchTime.TotalMilliseconds),
                    useG && (identified != null || countThreshold != total) ?
                    String.Format(". Effective speed: {0} record(s) per second", Math.Round(total * 1000 / matchTime.TotalMilliseconds)) : null,
                    Data.TimeToString(seTime));
               
             
                // Records compared without a match send "<vingerscan>"; a match sends the record
                // id itself.
                if (identified == null)
                {
                    LogLine("vingerscan niet geïdentificeerd", false, "C22");
                    set_vingerscan_input("<vingerscan>");
                }
                else
                {
                    LogLine("vingerscan geïdentificeerd: " + identified.Value.RecordId, false, "C23");
                    set_vingerscan_input(identified.Value.RecordId);
                }
                int intptr = this.FindPartner();
                Win32.SendMessage(intptr, WM_COMMAND, WPARAM_VINGERSCAN_RESULTAAT, LPARAM_VINGERSCAN_RESULTAAT);
             
            }
            LogLine(s, true, "C24");

            // Results hold zero scores as well only when ShowAllMatchingResults was passed to
            // Identify, so this dialog lists every compared record in that case.
            if (settings.ShowAllMatchingResults)
            {
                IdentificationDetailsForm form = new IdentificationDetailsForm();
                form.Results = results;
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Matches Log's four-argument signature so it can be marshalled to the UI thread through
        /// Invoke.
        /// </summary>
        private delegate void LogHandler(String text, bool scroll, bool mainLog, string messageNr);
        /// <summary>
        /// Appends text to the hidden log box and adds a line with timestamp and message number to
        /// log.txt in the startup folder. When called from another thread it re-invokes itself on
        /// the UI thread and returns, so the file line is written once, by that call.
        /// </summary>
        void Log(String text, bool scroll, bool mainLog, string messageNr)
        {
            if (InvokeRequired)
            {
                LogHandler del = new LogHandler(Log);
                Invoke(del, new object[] { text, scroll, mainLog, messageNr });
                return;
            }
            else
            {
                rtbMain.AppendText(text);
                // Only the newline half of LogLine scrolls, so the caret moves once per logged
                // line.
                if (scroll) rtbMain.ScrollToCaret();
            }
            // naar logging
            System.IO.StreamWriter logfile = System.IO.File.AppendText(System.Windows.Forms.Application.StartupPath + "\\log.txt");
            // Each line starts with the time as day-month-year hours:minutes:seconds, then two
            // spaces, the message number and the text.
            logfile.WriteLine(System.DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss") + "  " + messageNr + " " + text);
            logfile.Close();
        }
        /// <summary>
        /// Writes a bare newline; in log.txt this gives a line holding only the timestamp and
        /// message number.
        /// </summary>
        void LogLine(bool mainLog, string messageNr) { Log(Environment.NewLine, true, mainLog, messageNr); }
        void Log(String text, bool mainLog, string messageNr) { Log(text, true, mainLog, messageNr); }
        /// <summary>
        /// Writes the text without scrolling, then a newline with scrolling, so each call adds two
        /// lines to log.txt. The text is not passed through String.Format, so braces in it are kept
        /// as they are.
        /// </summary>
        void LogLine(String text, bool mainLog, string messageNr)
        {
            Log(text, false, mainLog, messageNr);
            LogLine(mainLog, messageNr);
        }

        /// <summary>
        /// Only chosen when format arguments are given; calls with just text, mainLog and messageNr
        /// bind to the non-params overload.
        /// </summary>
        void Log(String format, bool mainLog, string messageNr, params object[] args)
        {
            Log(String.Format(format, args), mainLog, messageNr);
        }

        void LogLine(String format, bool mainLog, string messageNr, params object[] args)
        {
            LogLine(String.Format(format, args), mainLog, messageNr);

        }

        /// <summary>
        /// Shows the placement prompt on the label and in the log. For a series it shows the
        /// position, e.g. after one of three images: "(2 van 3)".
        /// </summary>
        void LogWait()
        {
            if (count == 1)
            {
                lblWaitingForImg.Text = "Leg uw vinger op de scanner a.u.b.";

                LogLine(lblWaitingForImg.Text, true, "");
            }
            else
            {
                lblWaitingForImg.Text = String.Format("Leg uw vinger op de scanner ({0} van {1})", availableCount + 1, count);
            
                LogLine(lblWaitingForImg.Text, true, "");
               
            }
        }

        /// <summary>
        /// Saves the given image in the format picked in the save dialog and reports failures in a
        /// dialog. A cancelled dialog does nothing.
        /// </summary>
        void SaveImage(NGrayscaleImage image)
        {
            saveFileDialog.FileName = null;
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return;

            // Save filter entries map one to one onto NImageFormat.Formats, and FilterIndex counts
            // from 1.
            NImageFormat format = NImageFormat.Formats[saveFileDialog.FilterIndex - 1];
            string fileName = saveFileDialog.FileName;
            // A name without extension gets the format's default, e.g. "scan" becomes "scan." plus
            // that extension.
            if (String.IsNullOrEmpty(System.IO.Path.GetExtension(fileName)))
            {
                fileName += '.' + format.DefaultFileExtension;
            }
            try
            {
                format.SaveImage(image, fileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(String.Format("Probleem bij bewaren bestand \"{0}\": {1}", fileName, ex.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Updates both the persisted setting and nfView2, then sets the three radio items from the
        /// setting so exactly one is checked.
        /// </summary>
        void SetShownImage(ShownImage value)
        {
            Settings.Default.FPShownImage = nfView2.ShownImage = value;
            menuShowImgNone.Checked = Settings.Default.FPShownImage == ShownImage.None;
            menuShowImgResult.Checked = Settings.Default.FPShownImage == ShownImage.Result;
            menuShowImgOriginal.Checked = Settings.Default.FPShownImage == ShownImage.Original;
        }

        /// <summary>
        /// Loads an image file and feeds it to OnImage as a grayscale image. Either low resolutions
        /// are replaced or the user is asked for the resolution.
        /// </summary>
        void openFile(bool promptForResolution)
        {
            openFileDialog.FileName = null;
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;

            // Open filter index 1 gives -1, so format stays null and is passed to NImage.FromFile
            // that way; index 2 and up map to Formats[0] and onward.
            int formatIndex = openFileDialog.FilterIndex - 2;
            NImageFormat format = null;
            if (formatIndex > -1 && formatIndex < NImageFormat.Formats.Count)
            {
                format = NImageFormat.Formats[formatIndex];
            }

            string fileName = openFileDialog.FileName;
            NImage image;
            try
            {
                image = NImage.FromFile(fileName, format);
            }
            catch (Exception ex)
            {
                MessageBox.Show(String.Format("Probleem bijopenen bestand \"{0}\": {1}", fileName, ex.Message), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            float horzResolution = image.HorzResolution;
            float vertResolution = image.VertResolution;
            if (!promptForResolution)
            {
                // Without prompting, a resolution under 250 dpi on either axis becomes 500 for
                // that axis, e.g. a 96 dpi file is treated as 500 dpi.
                if (horzResolution < 250) horzResolution = 500;
                if (vertResolution < 250) vertResolution = 500;
            }
            else
            {
                ImageResolutionForm imageResolutionForm = new ImageResolutionForm();
                imageResolutionForm.HorzResolution = horzResolution;
                imageResolutionForm.VertResolution = vertResolution;
                if (imageResolutionForm.ShowDialog() != DialogResult.OK)
                {
                    // A cancelled resolution dialog disposes the loaded image and loads nothing.
                    image.Dispose();
                    return;
                }
                horzResolution = imageResolutionForm.HorzResolution;
                vertResolution = imageResolutionForm.VertResolution;
            }

            // Conversion to grayscale applies the chosen resolutions, and the source image is
            // disposed right after because only the converted copy is used.
            NGrayscaleImage gray = (NGrayscaleImage)NImage.FromImage(NPixelFormat.Grayscale, 0, horzResolution, vertResolution, image);
            image.Dispose();

            OnImage(gray, String.Format("Image loaded from file \"{0}\"", fileName), true);
        }

        private void clearToolStripButton_Click(object sender, EventArgs e)
        {
            Clear();
        }

        /// <summary>
        /// Runs only after a close request was allowed by MainForm_FormClosing. It stops all
        /// scanners before disposing their manager, then disposes the shared extractor, matcher and
        /// database and saves the window size and state.
        /// </summary>
        private void NFRecordForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            setStatus("Closing");

            if (scannerMan != null)
            {
                foreach (FPScanner scanner in scannerMan.Scanners)
                {
                    scanner.StopCapturing();
                }
                scannerMan.Dispose();

            }
            Data.NFExtractor.Dispose();
            Data.NMatcher.Dispose();

            Data.Database.Dispose();

            Settings settings = Settings.Default;
            // When maximized or minimized, RestoreBounds gives the normal size, so the saved size
            // is never the maximized one.
            settings.NFRecordFromSize = WindowState == FormWindowState.Normal ? Size : RestoreBounds.Size;
            settings.NFRecordFormMaximized = WindowState == FormWindowState.Maximized;
            Properties.Settings.Default.Save();
        }
       
        private void saveToolStripSplitButton_ButtonClick(object sender, EventArgs e)
        {
            SaveImage(image);
        }

        private void saveImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveImage(image);
        }

        private void saveResultImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveImage(resultImage);
        }

        private void shownImageNoneToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetShownImage(ShownImage.None);
        }

        private void shownImageOriginalToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetShownImage(ShownImage.Original);
        }

        private void shownImageResultToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetShownImage(ShownImage.Result);
        }

        private void showMinutiaeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Settings.Default.FPShowMinutiae = nfView2.ShowMinutiae = !nfView2.ShowMinutiae;
        }

        /// <summary>
        /// Sets a fixed size over the one restored in MainForm_Load, then maximizes if that was the
        /// saved state.
        /// </summary>
        private void NFRecordForm_Shown(object sender, EventArgs e)
        {
            Size = new Size(731, 491);
            if (Properties.Settings.Default.NFRecordFormMaximized) WindowState = FormWindowState.Maximized;
        }

        private void menuClearImage_Click(object sender, EventArgs e)
        {
            Clear();
        }

        private void menuExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void menuFileOpen_Click(object sender, EventArgs e)
        {
            openFile(false);
        }

        private void menuOpenWithPrompt_Click(object sender, EventArgs e)
        {
            openFile(true);
        }

        /// <summary>
        /// Scanners are rebuilt only when the dialog is confirmed and the module list actually
        /// changed.
        /// </summary>
        private void menuScanners_Click(object sender, EventArgs e)
        {
            ScannerModulesForm selectForm = new ScannerModulesForm(availableScannerModules, selectedScannerModules);
            if ((selectForm.ShowDialog() == DialogResult.OK) && (selectForm.SelectedScannerModules != selectedScannerModules))
            {
                selectedScannerModules = selectForm.SelectedScannerModules;
                InitScanners();
            }
        }

        /// <summary>
        /// Stops capture on every current scanner and disposes the old manager before creating a
        /// new one for selectedScannerModules. The scanners it finds at once are set up through
        /// OnNewScanner, and later ones through ScannerAdded.
        /// </summary>
        private void InitScanners()
        {
            if (scannerMan != null)
            {
                foreach (FPScanner scanner in scannerMan.Scanners)
                {
                    scanner.StopCapturing();
                }
                scannerMan.Dispose();
            }

            scannerMan = new FPScannerMan(selectedScannerModules, this);
            scannerMan.ScannerAdded += new FPScannerManScannerEventHandler(scannerMan_ScannerAdded);
            scannerMan.ScannerRemoved += new FPScannerManScannerEventHandler(scannerMan_ScannerRemoved);

            // Scanners present at creation are set up here, because the add handlers were only
            // attached after the manager was built.
            foreach (FPScanner scanner in scannerMan.Scanners)
            {
                LogLine("scanner init " + scanner.Id, false, "");
                OnNewScanner(scanner);

            }

        }

        private void menuSaveImage_Click(object sender, EventArgs e)
        {
            SaveImage(image);
        }

        private void menuSaveResultImage_Click(object sender, EventArgs e)
        {
            SaveImage(resultImage);
        }

        /// <summary>
        /// Clear runs after a confirmed dialog so that a changed generalization count resizes the
        /// capture series.
        /// </summary>
        private void menuEnrollmentOptions_Click(object sender, EventArgs e)
        {
            EnrollmentOptionsForm form = new EnrollmentOptionsForm();
            if (form.ShowDialog() == DialogResult.OK)
            {
                Clear();
            }
        }

        /// <summary>
        /// Confirming matching options also restarts the capture series through Clear.
        /// </summary>
        private void menuMatchingOptions_Click(object sender, EventArgs e)
        {
            MatchingOptionsForm form = new MatchingOptionsForm();
            if (form.ShowDialog() == DialogResult.OK)
            {
                Clear();
            }
        }

        /// <summary>
        /// Multiselect is switched on only for this dialog and switched off afterwards, so the
        /// normal open commands pick one file.
        /// </summary>
        private void menuBatchEnroll_Click(object sender, EventArgs e)
        {
            openFileDialog.FileName = null;
            openFileDialog.Multiselect = true;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                IdsForm form = new IdsForm();
                form.FileNames = openFileDialog.FileNames;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    BatchEnrollForm be = new BatchEnrollForm();
                    be.FileNames = openFileDialog.FileNames;
                    be.Ids = form.Ids;
                    be.ShowDialog();
                }
            }
            openFileDialog.Multiselect = false;
        }

        private void menuViewDatabase_Click(object sender, EventArgs e)
        {
            DatabaseForm form = new DatabaseForm();
            form.ShowDialog();
        }

        private void CalculateRoc(MatchListType rocType)
        {
            RocCalculationForm form = new RocCalculationForm();
            form.RocType = rocType;
            form.ShowDialog();
        }

        private void menuROCMinimal_Click(object sender, EventArgs e)
        {
            CalculateRoc(MatchListType.Minimal);
        }

        private void menuROCHalf_Click(object sender, EventArgs e)
        {
            CalculateRoc(MatchListType.Half);
        }

        private void menuROCFull_Click(object sender, EventArgs e)
        {
            CalculateRoc(MatchListType.Full);
        }

        private void menuShowMinutae_Click(object sender, EventArgs e)
        {
            Settings.Default.FPShowMinutiae = nfView2.ShowMinutiae = !nfView2.ShowMinutiae;
            menuShowMinutae.Checked = Settings.Default.FPShowMinutiae;

        }

        private void menuShowImgNone_Click(object sender, EventArgs e)
        {
            SetShownImage(ShownImage.None);
        }

        private void menuShowImgOriginal_Click(object sender, EventArgs e)
        {
            SetShownImage(ShownImage.Original);
        }

        private void menuShowImgResult_Click(object sender, EventArgs e)
        {
            SetShownImage(ShownImage.Result);
        }

        /// <summary>
        /// Unchecks all three mode items, then checks the given one, so the mode menu always shows
        /// a single choice.
        /// </summary>
        private void modeCheck(MenuItem itemToCheck)
        {
            menuModeIdentify.Checked = menuModeVerify.Checked = menuModeEnroll.Checked = false;
            itemToCheck.Checked = true;
        }
        
        /// <summary>
        /// Each mode handler stores the mode in settings, updates the menu and then calls setMode,
        /// which resets the capture series.
        /// </summary>
        private void menuModeEnroll_Click(object sender, EventArgs e)
        {
            Settings.Default.ProgramMode = (int)ProgramMode.Enroll;
            modeCheck(menuModeEnroll);
            setMode(MainForm.ProgramMode.Enroll);
        }

        private void menuModeVerify_Click(object sender, EventArgs e)
        {
            Settings.Default.ProgramMode = (int)ProgramMode.Verify;
            modeCheck(menuModeVerify);
            setMode(MainForm.ProgramMode.Verify);
        }

        private void menuModeIdentify_Click(object sender, EventArgs e)
        {
            LogDebug("menuModeIdentify_Click 1");
            Settings.Default.ProgramMode = (int)ProgramMode.Identify;
             LogDebug("menuModeIdentify_Click 2");
            modeCheck(menuModeIdentify);
             LogDebug("menuModeIdentify_Click 3");
            setMode(MainForm.ProgramMode.Identify);
            LogDebug("menuModeIdentify_Click 4");
        }

        /// <summary>
        /// Creates the extractor and matcher with their settings, reads the scanner modules,
        /// creates the database and sets up the file dialogs. It then applies the saved mode.
        /// Scanners are started last, so images only arrive once everything OnImage and the mode
        /// actions use exists.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            setStatus("Initializing...");
            LogDebug("MainForm_Load 1");
            Settings settings = Settings.Default;
            LogDebug("MainForm_Load 2");
            Data.NFExtractor = new NFExtractor();
            Data.UpdateNfe();
            Data.UpdateNfeSettings();
            LogDebug("MainForm_Load 3");
            Data.NMatcher = new NMatcher();
            Data.UpdateNM();
            Data.UpdateNMSettings();
            LogDebug("MainForm_Load 4");
            // Empty entries are dropped, so a trailing or doubled ';' gives no blank module name.
            availableScannerModules =
                FPScannerMan.GetAvailableModules().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            LogDebug("MainForm_Load 5");

            settings.Save();

            LogDebug("MainForm_Load 6");
            Data.Database = new Database();
            LogDebug("MainForm_Load 7");
            Size = settings.NFRecordFromSize;
            LogDebug("MainForm_Load 8");
            openFileDialog.Filter = NImages.GetOpenFileFilterString(true, true);
            saveFileDialog.Filter = NImages.GetSaveFileFilterString();

            LogDebug("MainForm_Load 9");
            // A stored value that matches no mode case leaves the mode set by the constructor in
            // place.
            switch ((ProgramMode)settings.ProgramMode)
            {
                case ProgramMode.Enroll:
                    LogDebug("MainForm_Load 10");
                    menuModeEnroll_Click(null, null);
                     break;
                case ProgramMode.Identify:
                    LogDebug("MainForm_Load 11");
                    menuModeIdentify_Click(null, null);
                    break;
                case ProgramMode.Verify:
                    LogDebug("MainForm_Load 12");
                    menuModeVerify_Click(null, null);
                    break;
            }
            LogDebug("MainForm_Load 13");
            InitScanners();
            LogDebug("MainForm_Load 14");
        }

        void setStatus(string status)
        {
            Text = appName + status;
        }


        /// <summary>
        /// Shows the mode in the title and sets EnrollMode, which always clears the current series.
        /// Only enroll mode collects several images when generalization is on.
        /// </summary>
        void setMode(MainForm.ProgramMode mode)
        {
            setStatus(mode.ToString());
            switch (mode)
            {
                case MainForm.ProgramMode.Enroll:
                    EnrollMode = true;
                    break;

                case MainForm.ProgramMode.Identify:
                    EnrollMode = false;
                    break;

                case MainForm.ProgramMode.Verify:
                    EnrollMode = false;
                    break;
            }
            this.mode = mode;
        }

        /// <summary>
        /// Compares the template with the database records, one at a time, inside an
        /// IdentifyStart/IdentifyEnd session while showing a progress form with a stop button. It
        /// returns the record with the highest non-zero score, or null. A stop by the user returns
        /// null with canceled set; matcher errors close the form and are thrown as
        /// ApplicationException.
        /// </summary>
        private MatchingResult? Identify(byte[] template, bool matchAll, bool showAllResults, out int matchedCount, out int countThreshold,
            out List<MatchingResult> results, out TimeSpan matchTime, out TimeSpan seTime, out bool canceled)
        {
            Settings settings = Settings.Default;
            ProgressForm progressForm = new ProgressForm();
            progressForm.setTitle(Text);
            progressForm.setProgress(0);
            progressForm.Show(this);
            progressForm.Refresh();
            canceled = false;

            bool useG = settings.FPUseG;
            int total = Data.Database.Records.Count;
            // With G filtering on, at most FPGPercent of the records, rounded up, are compared.
            // For example 250 records at 30 give (7500 + 99) / 100 = 75, and 7 records at 30 give
            // 309 / 100 = 3.
            countThreshold = useG ? (total * settings.FPGPercent + 99) / 100 : total;
            // With G filtering the database supplies an order based on the template; otherwise
            // records come in plain database order.
            IEnumerable<Record> records = useG ? Data.Database.Records.GetEnumerator(template) : Data.Database.Records;
            results = new List<MatchingResult>();
            int bestScore = 0;
            MatchingResult? bestResult = null;

            matchedCount = 0;

            Stopwatch mStopwatch = new Stopwatch();
            // sStopwatch measures only session start and end, and mStopwatch only the IdentifyNext
            // calls; they are reported as seTime and matchTime.
            Stopwatch sStopwatch = Stopwatch.StartNew();

            try
            {
                Data.NMatcher.IdentifyStart(template);
            }
            catch (Exception ex)
            {
                progressForm.Close();
                progressForm.Dispose();
                throw new ApplicationException(string.Format("Error starting identification: {0}", ex.Message));
            }
            sStopwatch.Stop();

            foreach (Record t in records)
            {
                // Progress is the share of records compared so far in whole percent, by integer
                // division.
                progressForm.setProgress(100 * matchedCount / total);
                progressForm.Refresh();
                // DoEvents lets the progress form handle a click on stop while this loop runs on
                // the UI thread.
                Application.DoEvents();
                // On stop the session is still ended before returning, and the results and both
                // times are cleared.
                if (progressForm.getStopPressed())
                {
                    progressForm.Close();
                    progressForm.Dispose();
                    canceled = true;
                    results.Clear();
                    matchTime = TimeSpan.Zero;
                    seTime = matchTime;
                    try
                    {
                        Data.NMatcher.IdentifyEnd();
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException(string.Format("Error ending identification: {0}", ex.Message));
                    }
                    return null;
                }
                // The limit is checked before each comparison, so at most countThreshold records
                // are compared.
                if (matchedCount >= countThreshold) break;

                mStopwatch.Start();
                int score;
                try
                {
                    score = Data.NMatcher.IdentifyNext(t.Template);
                }
                catch (Exception ex)
                {
                    progressForm.Close();
                    progressForm.Dispose();
                    throw new ApplicationException(string.Format("Error identifying: {0}", ex.Message));
                }
                mStopwatch.Stop();

                matchedCount++;


                MatchingResult? result = null;
                // Zero-score records are kept only when showAllResults is set; a non-zero score is
                // always kept.
                if ((score != 0) || showAllResults)
                {
                    result = new MatchingResult(t, score);
                    results.Add(result.Value);
                }

                // Any first non-zero score beats the starting best of 0. So without matchAll the
                // search ends at the first matching record, and with matchAll it keeps the highest
                // score over all compared records.
                if (score != 0)
                {
                    if (bestScore < score)
                    {
                        bestScore = score;
                        bestResult = result;
                        if (!matchAll) break;
                    }
                }
            }
            progressForm.Close();
            progressForm.Dispose();

            // The end of the session is timed into the same stopwatch as the start.
            sStopwatch.Start();
            try
            {
                Data.NMatcher.IdentifyEnd();
            }
            catch (Exception ex)
            {
                throw new ApplicationException(string.Format("Error ending identification: {0}", ex.Message));
            }
            sStopwatch.Stop();

            matchTime = mStopwatch.Elapsed;
            seTime = sStopwatch.Elapsed;
            return bestResult;
        }

        private void btnAboutClick_Click(object sender, EventArgs e)
        {
            AboutBox.Show();
        }

        #region PriveRia


        /// <summary>
        /// Finds the window handle of the other program. It first looks for a window of class
        /// "PartnerAdmin", then the main windows of processes named "Partner", "Partner.exe" or
        /// "Partner.DBG", and returns 0 when nothing was found. Among several processes the last
        /// one checked wins.
        /// </summary>
        private int FindPartner()
        {
            int intptr;
            intptr = Win32.FindWindow("PartnerAdmin", null);
          
            if (intptr == 0)
            {
                // In this first process search only handles above zero are taken, so a process
                // without a main window cannot replace one already found.
                Process[] processes = Process.GetProcessesByName("Partner" );
                foreach (Process p in processes)
                {
                    if ((int)p.MainWindowHandle > 0)
                        intptr = (int)p.MainWindowHandle;
                }
            }

            if (intptr == 0)
            {
                Process[] processes = Process.GetProcessesByName("Partner.exe");
                foreach (Process p in processes)
                {
                    intptr = (int)p.MainWindowHandle;
                }
            }


            if (intptr == 0)
            {
                Process[] processes = Process.GetProcessesByName("Partner.DBG");
                foreach (Process p in processes)
                {
                    intptr = (int)p.MainWindowHandle;
                }
            }
       

             return intptr;
        }



     

        /// <summary>
        /// Each tick checks two command files in the startup folder: stop_vingerscan.txt closes the
        /// program for real, and the first line of vingerscan-functie.txt names a command to run.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // timer: controle van bestanden om functies uit te voeren
            // controle van bestanden om te stoppen

            // per enkele functie in een file


            String testfile;
            testfile = Application.StartupPath;
            if (!(testfile.Substring(testfile.Length - 1, 1).Equals("\\")))
            {
                testfile += "\\";
            }
            testfile += "stop_vingerscan.txt";
            System.IO.FileInfo stop_vingerscan = new System.IO.FileInfo(testfile);
            // Setting lOKtoClose first lets the Close call pass MainForm_FormClosing. The stop
            // file is deleted so that a later start does not stop at once.
            if (stop_vingerscan.Exists)
            {
                lOKtoClose = true;
                this.LogLine("vingerscan2010:" + testfile + " bestaat", false, "C25");
                this.LogLine("vingerscan2010:STOP VINGERSCAN", false, "C26");
                stop_vingerscan.Delete();
                Close();
            }

            //
            // vingerscan-functie
            //

            testfile = Application.StartupPath;
            if (!(testfile.Substring(testfile.Length - 1, 1).Equals("\\")))
            {
                testfile += "\\";
            }
            testfile += "vingerscan-functie.txt";
            System.IO.FileInfo functie_vingerscan = new System.IO.FileInfo(testfile);
            String s1;
            String s2;
            // A second line, when the command needs one, holds a record id.
            if (functie_vingerscan.Exists)
            {

                System.IO.FileStream file = new System.IO.FileStream(testfile, FileMode.Open);
                System.IO.StreamReader strreader = new System.IO.StreamReader(file);


                s1 = strreader.ReadLine();
                switch (s1)
                {
                    // After deleting the record the database is disposed and recreated, and
                    // identify mode is set again, which resets the capture series.
                    case "delete":
                        s2 = strreader.ReadLine();
                        this.LogLine("Verwijer vingerscan {" + s2 + "}", false, "C27");
                        Data.Database.Records.Delete(s2);
                        Data.Database.Dispose();
                        Data.Database = new Database();
                        menuModeIdentify_Click( null, null);
                        break;
                    // Shows the window in normal size even when it was started minimized and
                    // hidden.
                    case "show":
                         this.LogLine("Toon scherm", false, "C28");
                        Visible = true;
                        this.WindowState = FormWindowState.Normal;
                        break;
                    case "hide":
                        this.LogLine("Verberg scherm", false, "C29");
                        Visible = false;
                        break;
                    // Sets the id for the next enrollment and switches to enroll mode, which
                    // clears the current series. It then shows the window in front so the finger
                    // can be placed.
                    case "vinger_inlezen":
                        cCursistcode = strreader.ReadLine();
                        this.LogLine("Lees vingerscan in " + cCursistcode, false, "C30");

                        menuModeEnroll_Click(null, null);

                        Visible = true;
                        this.WindowState = FormWindowState.Normal;
                        this.BringToFront();
                        break;
                    default:
                        break;

                }

                // Reader and stream are closed before the delete below, which would otherwise meet
                // a file still held open.
                strreader.Close();
                file.Close();
            }
            // The command file is deleted on every tick, so each command runs once;
            // FileInfo.Delete does nothing when the file is absent.
            functie_vingerscan.Delete();



        }




        #endregion

        /// <summary>
        /// Shortens a scanner id for logs and files. Text between the first '{' and the first '}'
        /// is returned if both exist, otherwise everything after the first backslash, otherwise the
        /// id as given. Examples: "X{12}Y" gives "12", "Dev\7" gives "7".
        /// </summary>
        private String getId(String cId)
        {
            int start;
            int end;

            start = cId.IndexOf('{');
            end = cId.IndexOf('}');
            if (start >= 0 && end >= 0) return cId.Substring(start + 1, end - start - 1);

            start = cId.IndexOf('\\');
            if (start >= 0)  return cId.Substring(start + 1);
            return cId;
        }
        
        /// <summary>
        /// While lOKtoClose is false, closing by menu or window button is cancelled. The window is
        /// hidden and put back in identify mode, so the program keeps running in the tray.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            
            if( !lOKtoClose )
            {
                e.Cancel = true;
                Visible = false;
				setMode(MainForm.ProgramMode.Identify);
            }

        }

        /// <summary>
        /// Toggles the log box that the designer creates hidden.
        /// </summary>
        private void menuItem8_Click(object sender, EventArgs e)
        {
            rtbMain.Visible = !rtbMain.Visible;
        }

        /// <summary>
        /// Tray menu item that toggles the window's visibility.
        /// </summary>
        private void showWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Visible = !Visible;
        }

        /// <summary>
        /// Tray Exit sets lOKtoClose so the following Close is not turned into a hide.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lOKtoClose = true;
            Close();

        }
             
        
        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.nfView1 = new Neurotec.Biometrics.Gui.NFView();
            this.rtbMain = new System.Windows.Forms.RichTextBox();
            this.nfView2 = new Neurotec.Biometrics.Gui.NFView();
            this.lblWaitingForImg = new System.Windows.Forms.Label();
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuFileOpen = new System.Windows.Forms.MenuItem();
            this.menuOpenWithPrompt = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuScanners = new System.Windows.Forms.MenuItem();
            this.menuItem10 = new System.Windows.Forms.MenuItem();
            this.menuSaveImage = new System.Windows.Forms.MenuItem();
            this.menuSaveResultImage = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.menuClearImage = new System.Windows.Forms.MenuItem();
            this.menuItem11 = new System.Windows.Forms.MenuItem();
            this.menuExit = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuShowImgNone = new System.Windows.Forms.MenuItem();
            this.menuShowImgOriginal = new System.Windows.Forms.MenuItem();
            this.menuShowImgResult = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuShowMinutae = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.menuModeEnroll = new System.Windows.Forms.MenuItem();
            this.menuItem12 = new System.Windows.Forms.MenuItem();
            this.menuModeVerify = new System.Windows.Forms.MenuItem();
            this.menuItem14 = new System.Windows.Forms.MenuItem();
            this.menuModeIdentify = new System.Windows.Forms.MenuItem();
            this.menuItem16 = new System.Windows.Forms.MenuItem();
            this.menuEnrollmentOptions = new System.Windows.Forms.MenuItem();
            this.menuMatchingOptions = new System.Windows.Forms.MenuItem();
            this.menuItem20 = new System.Windows.Forms.MenuItem();
            this.menuBatchEnroll = new System.Windows.Forms.MenuItem();
            this.menuViewDatabase = new System.Windows.Forms.MenuItem();
            this.menuItem23 = new System.Windows.Forms.MenuItem();
            this.menuItem24 = new System.Windows.Forms.MenuItem();
            this.menuROCMinimal = new System.Windows.Forms.MenuItem();
            this.menuROCHalf = new System.Windows.Forms.MenuItem();
            this.menuROCFull = new System.Windows.Forms.MenuItem();
            this.menuItem28 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.showWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.nfView1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialog
            //
            this.openFileDialog.RestoreDirectory = true;
            // 
            // saveFileDialog
            //
            this.saveFileDialog.RestoreDirectory = true;
            // 
            // nfView1
            // 
            this.nfView1.AutoScroll = true;
            this.nfView1.BackColor = System.Drawing.SystemColors.Control;
            this.nfView1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.nfView1.Controls.Add(this.rtbMain);
            this.nfView1.Location = new System.Drawing.Point(358, 12);
            this.nfView1.MinutiaColor = System.Drawing.Color.Red;
            this.nfView1.Name = "nfView1";
            this.nfView1.NeighborMinutiaColor = System.Drawing.Color.Orange;
            this.nfView1.SelectedMinutiaColor = System.Drawing.Color.Magenta;
            this.nfView1.SelectedSingularPointColor = System.Drawing.Color.Magenta;
            this.nfView1.SingularPointColor = System.Drawing.Color.Red;
            this.nfView1.Size = new System.Drawing.Size(350, 350);
            this.nfView1.TabIndex = 0;
            this.nfView1.TreeColor = System.Drawing.Color.Crimson;
            this.nfView1.TreeMinutiaNumberDiplayFormat = Neurotec.Biometrics.Gui.MinutiaNumberDiplayFormat.DontDisplay;
            this.nfView1.TreeMinutiaNumberFont = new System.Drawing.Font("Arial", 10F);
            this.nfView1.TreeWidth = 2;
            // 
            // rtbMain
            // 
            this.rtbMain.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom 
                | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.rtbMain.BackColor = System.Drawing.SystemColors.Window;
            this.rtbMain.Location = new System.Drawing.Point(3, 226);
            this.rtbMain.Name = "rtbMain";
            this.rtbMain.ReadOnly = true;
            this.rtbMain.Size = new System.Drawing.Size(340, 117);
            this.rtbMain.TabIndex = 2;
            this.rtbMain.Text = "";
            this.rtbMain.Visible = false;
            this.rtbMain.WordWrap = false;
            // 
            // nfView2
            // 
            this.nfView2.AutoScroll = true;
            this.nfView2.BackColor = System.Drawing.SystemColors.Control;
            this.nfView2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.nfView2.DataBindings.Add(new System.Windows.Forms.Binding("ShowMinutiae", global::Neurotec.Samples.Properties.Settings.Default, "FPShowMinutiae", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.nfView2.DataBindings.Add(new System.Windows.Forms.Binding("ShownImage", global::Neurotec.Samples.Properties.Settings.Default, "FPShownImage", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.nfView2.Location = new System.Drawing.Point(2, 12);
            this.nfView2.MinutiaColor = System.Drawing.Color.Red;
            this.nfView2.Name = "nfView2";
            this.nfView2.NeighborMinutiaColor = System.Drawing.Color.Orange;
            this.nfView2.SelectedMinutiaColor = System.Drawing.Color.Magenta;
            this.nfView2.SelectedSingularPointColor = System.Drawing.Color.Magenta;
            this.nfView2.ShowMinutiae = global::Neurotec.Samples.Properties.Settings.Default.FPShowMinutiae;
            this.nfView2.ShownImage = global::Neurotec.Samples.Properties.Settings.Default.FPShownImage;
            this.nfView2.SingularPointColor = System.Drawing.Color.Red;
            this.nfView2.Size = new System.Drawing.Size(350, 350);
            this.nfView2.TabIndex = 1;
            this.nfView2.TreeColor = System.Drawing.Color.Crimson;
            this.nfView2.TreeMinutiaNumberDiplayFormat = Neurotec.Biometrics.Gui.MinutiaNumberDiplayFormat.DontDisplay;
            this.nfView2.TreeMinutiaNumberFont = new System.Drawing.Font("Arial", 10F);
            this.nfView2.TreeWidth = 2;
            // 
            // lblWaitingForImg
            // 
            this.lblWaitingForImg.AutoSize = true;
            this.lblWaitingForImg.Font = new System.Drawing.Font("Microsoft Sans Serif", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWaitingForImg.Location = new System.Drawing.Point(12, 368);
            this.lblWaitingForImg.Name = "lblWaitingForImg";
            this.lblWaitingForImg.Size = new System.Drawing.Size(517, 37);
            this.lblWaitingForImg.TabIndex = 4;
            this.lblWaitingForImg.Text = "Leg uw vinger op de scanner a.u.b.";
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem3,
            this.menuItem7,
            this.menuItem16,
            this.menuItem20,
            this.menuItem28});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuFileOpen,
            this.menuOpenWithPrompt,
            this.menuItem2,
            this.menuScanners,
            this.menuItem10,
            this.menuSaveImage,
            this.menuSaveResultImage,
            this.menuItem9,
            this.menuClearImage,
            this.menuItem11,
            this.menuExit});
            this.menuItem1.Text = "&File";
            // 
            // menuFileOpen
            // 
            this.menuFileOpen.Index = 0;
            this.menuFileOpen.Text = "&Open...";
            this.menuFileOpen.Click += new System.EventHandler(this.menuFileOpen_Click);
            // 
            // menuOpenWithPrompt
            // 
            this.menuOpenWithPrompt.Index = 1;
            this.menuOpenWithPrompt.Text = "Open (prompt for resolution)...";
            this.menuOpenWithPrompt.Click += new System.EventHandler(this.menuOpenWithPrompt_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 2;
            this.menuItem2.Text = "-";
            // 
            // menuScanners
            // 
            this.menuScanners.Index = 3;
            this.menuScanners.Text = "Scanners...";
            this.menuScanners.Click += new System.EventHandler(this.menuScanners_Click);
            // 
            // menuItem10
            // 
            this.menuItem10.Index = 4;
            this.menuItem10.Text = "-";
            // 
            // menuSaveImage
            // 
            this.menuSaveImage.Index = 5;
            this.menuSaveImage.Text = "&Save image...";
            this.menuSaveImage.Click += new System.EventHandler(this.menuSaveImage_Click);
            // 
            // menuSaveResultImage
            // 
            this.menuSaveResultImage.Index = 6;
            this.menuSaveResultImage.Text = "Save &result image...";
            this.menuSaveResultImage.Click += new System.EventHandler(this.menuSaveResultImage_Click);
            // 
            // menuItem9
            // 
            this.menuItem9.Index = 7;
            this.menuItem9.Text = "-";
            // 
            // menuClearImage
            // 
            this.menuClearImage.Index = 8;
            this.menuClearImage.Text = "&Clear";
            this.menuClearImage.Click += new System.EventHandler(this.menuClearImage_Click);
            // 
            // menuItem11
            // 
            this.menuItem11.Index = 9;
            this.menuItem11.Text = "-";
            // 
            // menuExit
            // 
            this.menuExit.Index = 10;
            this.menuExit.Text = "E&xit";
            this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 1;
            this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem4,
            this.menuItem5,
            this.menuShowMinutae,
            this.menuItem8});
            this.menuItem3.Text = "&View";
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 0;
            this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuShowImgNone,
            this.menuShowImgOriginal,
            this.menuShowImgResult});
            this.menuItem4.Text = "Result image";
            // 
            // menuShowImgNone
            // 
            this.menuShowImgNone.Index = 0;
            this.menuShowImgNone.RadioCheck = true;
            this.menuShowImgNone.Text = "None";
            this.menuShowImgNone.Click += new System.EventHandler(this.menuShowImgNone_Click);
            // 
            // menuShowImgOriginal
            // 
            this.menuShowImgOriginal.Index = 1;
            this.menuShowImgOriginal.RadioCheck = true;
            this.menuShowImgOriginal.Text = "Original";
            this.menuShowImgOriginal.Click += new System.EventHandler(this.menuShowImgOriginal_Click);
            // 
            // menuShowImgResult
            // 
            this.menuShowImgResult.Checked = true;
            this.menuShowImgResult.Index = 2;
            this.menuShowImgResult.RadioCheck = true;
            this.menuShowImgResult.Text = "Processed";
            this.menuShowImgResult.Click += new System.EventHandler(this.menuShowImgResult_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 1;
            this.menuItem5.Text = "-";
            // 
            // menuShowMinutae
            // 
            this.menuShowMinutae.Checked = true;
            this.menuShowMinutae.Index = 2;
            this.menuShowMinutae.Text = "Show minutae";
            this.menuShowMinutae.Click += new System.EventHandler(this.menuShowMinutae_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 2;
            this.menuItem7.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuModeEnroll,
            this.menuItem12,
            this.menuModeVerify,
            this.menuItem14,
            this.menuModeIdentify});
            this.menuItem7.Text = "&Mode";
            // 
            // menuModeEnroll
            // 
            this.menuModeEnroll.Index = 0;
            this.menuModeEnroll.RadioCheck = true;
            this.menuModeEnroll.Text = "Vinger maken";
            this.menuModeEnroll.Click += new System.EventHandler(this.menuModeEnroll_Click);
            // 
            // menuItem12
            // 
            this.menuItem12.Index = 1;
            this.menuItem12.Text = "-";
            // 
            // menuModeVerify
            // 
            this.menuModeVerify.Index = 2;
            this.menuModeVerify.RadioCheck = true;
            this.menuModeVerify.Text = "Verification";
            this.menuModeVerify.Click += new System.EventHandler(this.menuModeVerify_Click);
            // 
            // menuItem14
            // 
            this.menuItem14.Index = 3;
            this.menuItem14.Text = "-";
            // 
            // menuModeIdentify
            // 
            this.menuModeIdentify.Index = 4;
            this.menuModeIdentify.RadioCheck = true;
            this.menuModeIdentify.Text = "Identification";
            this.menuModeIdentify.Click += new System.EventHandler(this.menuModeIdentify_Click);
            // 
            // menuItem16
            // 
            this.menuItem16.Index = 3;
            this.menuItem16.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuEnrollmentOptions,
            this.menuMatchingOptions});
            this.menuItem16.Text = "&Options";
            // 
            // menuEnrollmentOptions
            // 
            this.menuEnrollmentOptions.Index = 0;
            this.menuEnrollmentOptions.Text = "Enrollment";
            this.menuEnrollmentOptions.Click += new System.EventHandler(this.menuEnrollmentOptions_Click);
            // 
            // menuMatchingOptions
            // 
            this.menuMatchingOptions.Index = 1;
            this.menuMatchingOptions.Text = "Matching";
            this.menuMatchingOptions.Click += new System.EventHandler(this.menuMatchingOptions_Click);
            // 
            // menuItem20
            // 
            this.menuItem20.Index = 4;
            this.menuItem20.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuBatchEnroll,
            this.menuViewDatabase,
            this.menuItem23,
            this.menuItem24});
            this.menuItem20.Text = "&Tools";
            // 
            // menuBatchEnroll
            // 
            this.menuBatchEnroll.Index = 0;
            this.menuBatchEnroll.Text = "Batch enroll";
            this.menuBatchEnroll.Click += new System.EventHandler(this.menuBatchEnroll_Click);
            // 
            // menuViewDatabase
            // 
            this.menuViewDatabase.Index = 1;
            this.menuViewDatabase.Text = "View database";
            this.menuViewDatabase.Click += new System.EventHandler(this.menuViewDatabase_Click);
            // 
            // menuItem23
            // 
            this.menuItem23.Index = 2;
            this.menuItem23.Text = "-";
            // 
            // menuItem24
            // 
            this.menuItem24.Index = 3;
            this.menuItem24.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuROCMinimal,
            this.menuROCHalf,
            this.menuROCFull});
            this.menuItem24.Text = "Calculate ROC";
            // 
            // menuROCMinimal
            // 
            this.menuROCMinimal.Index = 0;
            this.menuROCMinimal.Text = "Minimal...";
            this.menuROCMinimal.Click += new System.EventHandler(this.menuROCMinimal_Click);
            // 
            // menuROCHalf
            // 
            this.menuROCHalf.Index = 1;
            this.menuROCHalf.Text = "Half...";
            this.menuROCHalf.Click += new System.EventHandler(this.menuROCHalf_Click);
            // 
            // menuROCFull
            // 
            this.menuROCFull.Index = 2;
            this.menuROCFull.Text = "Full...";
            this.menuROCFull.Click += new System.EventHandler(this.menuROCFull_Click);
            // 
            // menuItem28
            // 
            this.menuItem28.Index = 5;
            this.menuItem28.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem6});
            this.menuItem28.Text = "&Help";
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 0;
            this.menuItem6.Text = "&About";
            this.menuItem6.Click += new System.EventHandler(this.btnAboutClick_Click);
            // 
            // statusStrip
            // 
            this.statusStrip.Location = new System.Drawing.Point(0, 410);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(715, 22);
            this.statusStrip.TabIndex = 4;
            this.statusStrip.Text = "statusStrip1";
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 3;
            this.menuItem8.Text = "MessageBox";
            this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "Partner vingerscanner";
            this.notifyIcon1.Visible = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.showWindowToolStripMenuItem,
            this.exitToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(149, 48);
            // 
            // showWindowToolStripMenuItem
            // 
            this.showWindowToolStripMenuItem.Name = "showWindowToolStripMenuItem";
            this.showWindowToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.showWindowToolStripMenuItem.Text = "Show window";
            this.showWindowToolStripMenuItem.Click += new System.EventHandler(this.showWindowToolStripMenuItem_Click);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(715, 432);
            this.Controls.Add(this.nfView2);
            this.Controls.Add(this.nfView1);
            this.Controls.Add(this.lblWaitingForImg);
            this.Controls.Add(this.statusStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "MainForm";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Shown += new System.EventHandler(this.NFRecordForm_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.NFRecordForm_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.nfView1.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private MainMenu mainMenu1;
        private MenuItem menuItem1;
        private MenuItem menuFileOpen;
        private MenuItem menuItem2;
        private MenuItem menuSaveImage;
        private MenuItem menuSaveResultImage;
        private MenuItem menuItem9;
        private MenuItem menuClearImage;
        private MenuItem menuItem11;
        private MenuItem menuExit;
        private MenuItem menuItem3;
        private MenuItem menuItem4;
        private MenuItem menuShowImgNone;
        private MenuItem menuShowImgOriginal;
        private MenuItem menuShowImgResult;
        private MenuItem menuItem5;
        private MenuItem menuShowMinutae;
        private MenuItem menuOpenWithPrompt;
        private MenuItem menuItem7;
        private MenuItem menuModeEnroll;
        private MenuItem menuItem12;
        private MenuItem menuModeVerify;
        private MenuItem menuItem14;
        private MenuItem menuItem16;
        private MenuItem menuEnrollmentOptions;
        private MenuItem menuMatchingOptions;
        private MenuItem menuItem20;
        private MenuItem menuBatchEnroll;
        private MenuItem menuViewDatabase;
        private MenuItem menuItem23;
        private MenuItem menuItem24;
        private MenuItem menuROCMinimal;
        private MenuItem menuROCHalf;
        private MenuItem menuROCFull;
        private MenuItem menuItem28;
        private NFView nfView1;
        private NFView nfView2;
        private RichTextBox rtbMain;
        private Label lblWaitingForImg;
        private MenuItem menuModeIdentify;
        private StatusStrip statusStrip;
        private MenuItem menuItem6;
        private MenuItem menuScanners;
        private MenuItem menuItem10;
        /// <summary>
        /// Enabled by the designer with a 500 ms interval; each tick runs timer1_Tick's
        /// command-file checks.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private MenuItem menuItem8;
        /// <summary>
        /// Tray icon whose context menu offers showing the window and exiting, the way out while
        /// closing only hides the form.
        /// </summary>
        private NotifyIcon notifyIcon1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem showWindowToolStripMenuItem;
        private ToolStripMenuItem exitToolStripMenuItem;
    }
}
