/*
 * Sends a request and, if it fails, tells the user there is no server connection and shuts the
 * application down.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using ClientServerCommon;

namespace ZenreVex.Common
{
	public class NetworkHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static async Task<TAnswer> RequestOrShutdown<TAnswer>(IRequestClientPacket<TAnswer> packet,EncryptedMessageSender messageSender)
		{
			try
			{
				return await messageSender.RequestAsync(packet);
			}
			catch ( Exception )
			{
				// Waits for the message box and shutdown request, then rethrows so the caller
				// still sees the original exception.
				DispatcherHelper.InvokeIfNotSTA(() =>
				                                {
					                                MessageBox.Show("No connection to server");
					                                ApplicationHelper.ShutDown();
				                                }).Wait();
				throw;
			}
		}
	}
}
