// Stand-in for the WMP_RemoteControl library's Win32 calls (not served by any registry).
// The Partner administration program, which receives these messages, is not on this machine:
// no window is found, and each message is written to standard output instead of being sent.
using System;

namespace WMP_RemoteControl
{
	public static class Win32
	{
		public static int FindWindow(string className, string windowName)
		{
			return 0;
		}

		public static int SendMessage(int hWnd, uint msg, long wParam, long lParam)
		{
			Console.WriteLine("SendMessage hWnd={0} msg=0x{1:X4} wParam=0x{2:X} lParam=0x{3:X}", hWnd, msg, wParam, lParam);
			Console.Out.Flush();
			return 0;
		}
	}
}
