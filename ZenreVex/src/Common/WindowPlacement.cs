using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;

namespace ZenreVex.Common
{
	[Serializable]
	[StructLayout(LayoutKind.Sequential)]
	public struct WINDOWPLACEMENT
	{
		public int length;
		public int flags;
		public int showCmd;
		public POINT minPosition;
		public POINT maxPosition;
		public RECT normalPosition;
	}

	/// <summary>
	/// A window's size, position and state through the Win32 placement calls, as an XML string.
	/// </summary>
	public static class WindowPlacement
	{
		private const int SW_SHOWNORMAL = 1;
		private const int SW_SHOWMINIMIZED = 2;
		private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(WINDOWPLACEMENT));

		[DllImport("user32.dll")]
		private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);

		[DllImport("user32.dll")]
		private static extern bool GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);

		/// <summary>
		/// Nothing happens for a null or unreadable placement; a window saved minimized opens normal.
		/// </summary>
		public static void SetPlacement(IntPtr windowHandle, string placementXml)
		{
			if (string.IsNullOrEmpty(placementXml))
				return;
			WINDOWPLACEMENT placement;
			try
			{
				using (var reader = new StringReader(placementXml))
					placement = (WINDOWPLACEMENT)Serializer.Deserialize(reader);
			}
			catch (InvalidOperationException)
			{
				return;
			}
			placement.length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));
			placement.flags = 0;
			placement.showCmd = placement.showCmd == SW_SHOWMINIMIZED ? SW_SHOWNORMAL : placement.showCmd;
			SetWindowPlacement(windowHandle, ref placement);
		}

		public static string GetPlacement(IntPtr windowHandle)
		{
			GetWindowPlacement(windowHandle, out var placement);
			var builder = new StringBuilder();
			using (var writer = new StringWriter(builder))
				Serializer.Serialize(writer, placement);
			return builder.ToString();
		}
	}
}
