using System;
using System.IO;
using Common;

namespace ConvertFrom2_0Lib
{
	public static class RefactoredObjectConverter
	{
		/// <summary>
		/// Loads every dir\*ext file with loader and hands it to convert; a converted file is deleted unless
		/// keepOldFiles. A file that fails is logged and left in place, and the others still run.
		/// </summary>
		public static void ConvertAll<T>(string dir, string ext, Action<T> convert, bool keepOldFiles, ISaveLoadObjectService loader)
		{
			if (!Directory.Exists(dir))
				return;
			foreach (var file in Directory.GetFiles(dir, "*" + ext))
			{
				try
				{
					convert(loader.LoadObject<T>(file));
					if (!keepOldFiles)
						File.Delete(file);
				}
				catch (Exception ex)
				{
					Logger.Main.LogException($"Error when convert {typeof(T)} from \n{file}", ex);
				}
			}
		}
	}
}
