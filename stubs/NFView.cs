// Stand-in for the Neurotechnology SDK's Neurotec.Biometrics.Gui.NFView (not served by any registry):
// a plain panel that draws the original or the result image, as ShownImage says, and with
// ShowMinutiae a mark on each block that the stand-in extractor counts where the SDK counts minutiae.
using System.Drawing;
using System.Windows.Forms;

namespace Neurotec.Biometrics.Gui
{
	public enum ShownImage
	{
		None,
		Original,
		Result
	}

	public enum MinutiaNumberDiplayFormat
	{
		DontDisplay
	}

	public class NFView : Panel
	{
		private Bitmap image, resultImage;
		private ShownImage shownImage = ShownImage.Original;
		private NFRecord template;
		private bool showMinutiae;

		public NFView()
		{
			DoubleBuffered = true;
		}

		public Bitmap Image { get { return image; } set { image = value; OnImagesChanged(); } }
		public Bitmap ResultImage { get { return resultImage; } set { resultImage = value; OnImagesChanged(); } }
		public ShownImage ShownImage { get { return shownImage; } set { shownImage = value; OnImagesChanged(); } }
		public NFRecord Template { get { return template; } set { template = value; Invalidate(); } }
		public object Tree { get; set; }
		public bool ShowMinutiae { get { return showMinutiae; } set { showMinutiae = value; Invalidate(); } }
		public Color MinutiaColor { get; set; }
		public Color NeighborMinutiaColor { get; set; }
		public Color SelectedMinutiaColor { get; set; }
		public Color SelectedSingularPointColor { get; set; }
		public Color SingularPointColor { get; set; }
		public Color TreeColor { get; set; }
		public MinutiaNumberDiplayFormat TreeMinutiaNumberDiplayFormat { get; set; }
		public Font TreeMinutiaNumberFont { get; set; }
		public int TreeWidth { get; set; }

		/// <summary>The image drawn now: none, the original, or the result image.</summary>
		private Bitmap ShownBitmap
		{
			get { return shownImage == ShownImage.None ? null : shownImage == ShownImage.Result ? resultImage : image; }
		}

		private void OnImagesChanged()
		{
			Bitmap shown = ShownBitmap;
			AutoScrollMinSize = shown == null ? Size.Empty : shown.Size;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Bitmap shown = ShownBitmap;
			if (shown != null) e.Graphics.DrawImage(shown, AutoScrollPosition.X, AutoScrollPosition.Y, shown.Width, shown.Height);
			if (!showMinutiae || template == null) return;
			using (Pen pen = new Pen(MinutiaColor))
			{
				// a template cell is 2 pixels; a block is 16 pixels
				for (int y = 0; y < template.Height; y += 8)
					for (int x = 0; x < template.Width; x += 8)
						if (template.Cells[y * template.Width + x] != 0)
							e.Graphics.DrawRectangle(pen, AutoScrollPosition.X + x * 2 + 6, AutoScrollPosition.Y + y * 2 + 6, 4, 4);
			}
		}
	}
}
