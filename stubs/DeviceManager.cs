// Stand-in for the Neurotechnology SDK's Neurotec.DeviceManager (fingerprint scanners, a device).
// Each folder under "scanners" beside the program is a scanner module with one scanner; an image
// file put into that folder is a finger placed on it: the file is read, deleted, and the events
// are raised on the owner's UI thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Neurotec.Images;

namespace Neurotec.DeviceManager
{
	public delegate void FPScannerManScannerEventHandler(object sender, FPScannerManScannerEventArgs e);
	public delegate void FPScannerImageScannedEventHandler(object sender, FPScannerImageScannedEventArgs e);

	public class FPScannerManScannerEventArgs : EventArgs
	{
		public FPScannerManScannerEventArgs(FPScanner scanner)
		{
			Scanner = scanner;
		}

		public FPScanner Scanner { get; private set; }
	}

	public class FPScannerImageScannedEventArgs : EventArgs
	{
		public FPScannerImageScannedEventArgs(NImage image)
		{
			Image = image;
		}

		public NImage Image { get; private set; }
	}

	public class FPScanner
	{
		private bool isCapturing;

		internal FPScanner(string id, string folder)
		{
			Id = id;
			Folder = folder;
		}

		public string Id { get; private set; }
		internal string Folder { get; private set; }
		public bool IsCapturing { get { return isCapturing; } }

		public event EventHandler IsCapturingChanged;
		public event EventHandler FingerPlaced;
		public event EventHandler FingerRemoved;
		public event FPScannerImageScannedEventHandler ImageScanned;

		public void StartCapturing()
		{
			if (!Directory.Exists(Folder)) throw new IOException("Scanner folder " + Folder + " not found");
			SetCapturing(true);
		}

		public void StopCapturing()
		{
			SetCapturing(false);
		}

		private void SetCapturing(bool value)
		{
			if (isCapturing == value) return;
			isCapturing = value;
			if (IsCapturingChanged != null) IsCapturingChanged(this, EventArgs.Empty);
		}

		/// <summary>Takes the oldest image file in the folder, if any, as a placed finger.</summary>
		internal void Poll()
		{
			if (!isCapturing || !Directory.Exists(Folder)) return;
			string[] files = Directory.GetFiles(Folder);
			if (files.Length == 0) return;
			Array.Sort(files, (a, b) => File.GetLastWriteTimeUtc(a).CompareTo(File.GetLastWriteTimeUtc(b)));
			NImage image;
			try
			{
				image = NImage.FromFile(files[0], null);
			}
			catch (Exception)
			{
				return; // not an image, or not written yet: tried again later
			}
			File.Delete(files[0]);
			NImage gray = NImage.FromImage(NPixelFormat.Grayscale, 0,
				image.HorzResolution < 250 ? 500 : image.HorzResolution, image.VertResolution < 250 ? 500 : image.VertResolution, image);
			if (FingerPlaced != null) FingerPlaced(this, EventArgs.Empty);
			if (ImageScanned != null) ImageScanned(this, new FPScannerImageScannedEventArgs(gray));
			if (FingerRemoved != null) FingerRemoved(this, EventArgs.Empty);
		}
	}

	public class FPScannerMan : IDisposable
	{
		private readonly List<string> modules = new List<string>();
		private readonly List<FPScanner> scanners = new List<FPScanner>();
		private readonly Timer timer = new Timer();

		/// <summary>The folder that holds one folder a scanner module.</summary>
		private static string ScannersFolder
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scanners"); }
		}

		public static string GetAvailableModules()
		{
			if (!Directory.Exists(ScannersFolder)) return string.Empty;
			List<string> names = new List<string>();
			foreach (string folder in Directory.GetDirectories(ScannersFolder)) names.Add(Path.GetFileName(folder));
			names.Sort(StringComparer.Ordinal);
			return string.Join(";", names);
		}

		/// <param name="modules">The modules to use, ";"-separated.</param>
		/// <param name="owner">The control on whose thread the events are raised.</param>
		public FPScannerMan(string modules, Control owner)
		{
			this.modules.AddRange(modules.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
			Update(false);
			timer.Interval = 250;
			timer.Tick += delegate
			{
				timer.Stop();
				Update(true);
				foreach (FPScanner scanner in scanners.ToArray()) scanner.Poll();
				timer.Start();
			};
			timer.Start();
		}

		public IList<FPScanner> Scanners
		{
			get { return scanners.AsReadOnly(); }
		}

		public event FPScannerManScannerEventHandler ScannerAdded;
		public event FPScannerManScannerEventHandler ScannerRemoved;

		/// <summary>Adds a scanner for each chosen module whose folder has appeared, removes those whose folder is gone.</summary>
		private void Update(bool raiseEvents)
		{
			foreach (string module in modules)
			{
				string folder = Path.Combine(ScannersFolder, module);
				FPScanner scanner = scanners.Find(s => s.Id == module);
				if (scanner == null && Directory.Exists(folder))
				{
					scanner = new FPScanner(module, folder);
					scanners.Add(scanner);
					if (raiseEvents && ScannerAdded != null) ScannerAdded(this, new FPScannerManScannerEventArgs(scanner));
				}
				else if (scanner != null && !Directory.Exists(folder))
				{
					scanners.Remove(scanner);
					scanner.StopCapturing();
					if (raiseEvents && ScannerRemoved != null) ScannerRemoved(this, new FPScannerManScannerEventArgs(scanner));
				}
			}
		}

		public void Dispose()
		{
			timer.Dispose();
		}
	}
}
