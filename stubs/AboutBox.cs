// Stand-in for the Neurotechnology SDK's Neurotec.Gui.AboutBox (not served by any registry):
// shows the name and version of the program that calls it.
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Neurotec.Gui
{
	public static class AboutBox
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Show()
		{
			Assembly program = Assembly.GetCallingAssembly();
			string name = ((AssemblyProductAttribute)program.GetCustomAttribute(typeof(AssemblyProductAttribute))).Product;
			MessageBox.Show(string.Format("{0}{1}Version {2}", name, System.Environment.NewLine, program.GetName().Version),
				"About " + name, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
