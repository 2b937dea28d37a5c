using ClientServerCommon;
using Common;
using ZenreVex.Common;
using LicenseProvider;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex
{
	public class LicenseModule
	{
		int _licenseSocketBuffer;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Initialize()
		{
			Workflow.RegisterInstance<IFingerPrintProvider>(new FingerPrintProvider());

			LogSessions.Main.LogString("FingerPrint", Workflow.Get<IFingerPrintProvider>().GetFingerPrint());

			var encryptedMessageSender = new EncryptedMessageSender(new MessageSenderClient(ServersProvider.ServerInfo.ServerIp, ServersProvider.ServerInfo.Port, _licenseSocketBuffer)
			, LogSessions.Network, new ClientPacketHeader(Workflow.Get<IFingerPrintProvider>().GetFingerPrint(), SerialKeyProvider.SerialKey, null, Environment.MachineName, PacksProvider.UsedPacksIds), Telemetry.Telemetric.Main);

			LogSessions.Main.LogString(nameof(SerialKeyProvider.SerialKey), SerialKeyProvider.SerialKey.HasValue ? "<set>" : null);
			LogSessions.Main.LogString("Environment.MachineName", Environment.MachineName);
			LogSessions.Main.LogString("PacksProvider.UsedPacksIds", PacksProvider.UsedPacksIds?.AggregateToStr(", "));

			Workflow.RegisterInstance(encryptedMessageSender);
			Workflow.RegisterInstance((IEncryptedMessageSender)encryptedMessageSender);
		}

	}
}
