// Stand-in for the Neurotechnology SDK's Neurotec.Biometrics.Gui.NFView (not served by any registry):
// a plain panel that draws the original or the result image, as ShownImage says. It keeps the
// designer's drawing properties but draws no minutiae.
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

		public NFView()
		{
			DoubleBuffered = true;
		}

		public Bitmap Image { get { return image; } set { image = value; OnImagesChanged(); } }
		public Bitmap ResultImage { get { return resultImage; } set { resultImage = value; OnImagesChanged(); } }
		public ShownImage ShownImage { get { return shownImage; } set { shownImage = value; OnImagesChanged(); } }
		public NFRecord Template { get; set; }
		public object Tree { get; set; }
		public bool ShowMinutiae { get; set; }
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
		}
	}
}
