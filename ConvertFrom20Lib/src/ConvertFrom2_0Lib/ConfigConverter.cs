/*
 * Moves one old config file into its new type. The file is loaded as TOld, with XML unless another
 * loader is given. Its Convert result is saved, and then the old file is deleted. A missing file
 * or any exception yields default(TNew), which is null for these class types; exceptions are
 * logged first.
 */
using ConvertFrom2_0Lib.Old;
using Common;
using ZenreVex.Config;
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace ConvertFrom2_0Lib
{
	public class ConfigConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TNew ConvertConfig<TOld, TNew>(string relativePath, ISaveLoadObjectService iLoadObjectService = null)
			where TOld : IOldConvert<TNew>
			where TNew : SingleFileObject<TNew>, new()
		{
			TNew result;
			try
			{
				// relativePath is appended directly to the current directory, so it must begin
				// with a backslash.
				if (!File.Exists(Environment.CurrentDirectory + relativePath))
				{
					result = default(TNew);
				}
				else
				{
					ISaveLoadObjectService loadService = iLoadObjectService;
					if (iLoadObjectService == null)
					{
						loadService = new SaveLoadObjectXML();
					}
					TOld oldConfig = loadService.LoadObject<TOld>(Environment.CurrentDirectory + relativePath);
					TNew newConfig = oldConfig.Convert();
					newConfig.Save();
					// The old file is removed only after Save returns. If the save throws, the old
					// file stays and can be converted again on a later run.
					FileHelper.RemoveIfExists(Environment.CurrentDirectory + relativePath);
					result = newConfig;
				}
			}
			catch (Exception ex)
			{
				Logger.Main.LogException($"Error when convert {typeof(TOld)} to {typeof(TNew)} from \n{relativePath}", ex);
				result = default(TNew);
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ZenreVex.Config.ConfigColorMarkers ConvertConfigColorMarkers()
		{
			// The color marker config is read with the default XML loader.
			return ConvertConfig<Old.ConfigColorMarkers, ZenreVex.Config.ConfigColorMarkers>("\\Config\\colorMarkers.cg", null);
		}
	}
}
