// Stand-in for the Neurotechnology SDK's Neurotec.Gui.AboutBox (not served by any registry):
// shows the program's name and version.
using System.Windows.Forms;

namespace Neurotec.Gui
{
	public static class AboutBox
	{
		public static void Show()
		{
			MessageBox.Show(string.Format("{0}{1}Version {2}", Application.ProductName, System.Environment.NewLine, Application.ProductVersion),
				"About " + Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
