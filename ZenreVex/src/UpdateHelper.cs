/*
 * Fetches the latest update package over TCP and hands off to an installer. DownloadUpdateAsync
 * sends a length-prefixed LastUpdateFileRequest carrying the encrypted sender's header, reads a
 * length prefix giving the file size, then streams that many bytes into update.zip while reporting
 * progress to the observer. DownloadAndUpdate runs the download, creates an updaterequested marker
 * file, starts installupdate.exe and shuts the application down; any failure is shown in an OK
 * dialog instead.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;
using ClientServerCommon;
using Common;
using ZenreVex.Common;

namespace ZenreVex
{
    public class UpdateHelper
    {
        public static async Task DownloadUpdateAsync(IDownloadProgressObserver observer)
        {
            observer.OnDownloadStarted();
            using (var client = new TcpClient(ServersProvider.ServerInfo.ServerIp, ServersProvider.ServerInfo.FileRequestPort))
            using (var stream = client.GetStream())
            {
                var bytes = ProtoHelper.SerializeWithLengthPrefix(
                    new LastUpdateFileRequest { Header = Workflow.Get<EncryptedMessageSender>().Header }, 
                    TypeIdHelper.GetTypeId(new LastUpdateFileRequest()));
                // The synchronous write and the blocking length read run on worker tasks so the
                // awaiting caller is not blocked.
                await Task.Factory.StartNew(() => stream.WriteWithLengthPrefix(bytes));
                var length = await Task.Factory.StartNew(() => stream.ReadLengthPrefix());
                observer.OnDownloadSizeKnown(length);

                var buffer = new byte[1024];

                int readSize;
                var readTotal = 0;

                using (var file = File.Create("update.zip"))
                {
                    // Each read asks for at most the bytes still owed, capped at the 1024-byte
                    // buffer; e.g. a length of 2500 reads 1024, 1024, then 452. A zero-byte read
                    // means the server closed the stream and ends the loop.
                    while (readTotal < length &&
                           (readSize = await stream.ReadAsync(buffer, 0, Math.Min(length - readTotal, buffer.Length))) > 0)
                    {
                        file.Write(buffer, 0, readSize);
                        readTotal += readSize;

                        observer.OnBytesReceived(readSize);
                    }
                }

                // A stream that ends early leaves a partial update.zip on disk and is reported as
                // an error before completion is signalled.
                if (readTotal < length)
                {
                    throw new IOException("Connection closed before the update was fully received.");
                }

                observer.OnDownloadCompleted();
            }
        }

        /// <summary>
        /// Download new update and install it.
        /// </summary>
        public static async Task DownloadAndUpdate(IDownloadProgressObserver observer)
        {
            try
            {
                await DownloadUpdateAsync(observer);

                // The marker and installer launch are reached only when the download finished
                // without throwing.
                FileHelper.CreateIfNotExists("updaterequested");

                Process.Start("installupdate.exe");
                ApplicationHelper.ShutDown();
            }
            catch (AggregateException e)
            {
                // Only the first inner exception is shown.
                if (e.InnerExceptions.Count > 0)
                {
                    Workflow.Get<IMessageDialogService>().ShowOkDialog(e.InnerExceptions[0].ToString());
                }
            }
            catch (Exception e)
            {
                Workflow.Get<IMessageDialogService>().ShowOkDialog(e.ToString());
            }
        }
    }
}
