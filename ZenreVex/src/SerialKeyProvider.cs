using ClientServerCommon;
using Common;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace ZenreVex
{
	public class SerialKeyProvider
	{
		public static Guid? _serialKey;
		public static Guid? SerialKey
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (!_serialKey.HasValue)
					{
					_serialKey = ReadKey();
					}

				return _serialKey;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_serialKey = value;
			}
		}

		private static string serialFileName;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetSerialKey(Guid key)
		{
			SerialKey = key;

			using (FileStream streamWriter = File.Create(serialFileName))
			{
				var bytes = SymmetricCryptHelper.Encrypt(Encoding.Unicode.GetBytes(key.ToString()), Key, InitVector);
				streamWriter.Write(bytes, 0, bytes.Length);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Guid? ReadKey()
		{
			if (!File.Exists(serialFileName))
				return null;

			using (FileStream streamReader = File.OpenRead(serialFileName))
			{
				var bytes = streamReader.ReadBytesByChunks(1024);
				var value = Encoding.Unicode.GetString(SymmetricCryptHelper.Descrypt(bytes, Key, InitVector));
				return Guid.Parse(value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ClearKey()
		{
			FileHelper.RemoveIfExists(serialFileName);

			SerialKey = null;
		}

		private static byte[] Key;
		private static byte[] InitVector;

		static SerialKeyProvider()
		{
			// placeholder key material
			Key = new byte[16];
			InitVector = new byte[16];

			serialFileName = "appoptions";
		}
	}
}
