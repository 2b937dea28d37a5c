using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex
{
	public class ServersProvider
	{
		public static ClientServerCommon.ServerInfo _serverInfo;
		public static ClientServerCommon.ServerInfo ServerInfo
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (_serverInfo != null)
				{
					return _serverInfo;
				}

				_serverInfo = ClientServerCommon.ServerInfo.Parse(File.ReadAllLines(@"servers.txt").Where(x => !String.IsNullOrWhiteSpace(x)).First());


				return _serverInfo;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_serverInfo = value;
			}
		}
	}
}
