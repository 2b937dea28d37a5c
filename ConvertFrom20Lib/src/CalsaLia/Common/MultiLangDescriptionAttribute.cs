/*
 * Defines an attribute that carries four strings: a description and a detailed-description prefix
 * for each of the Eng and Rus variants. Each string is exposed through a get/set property over its
 * own private field. Nothing validates, combines or defaults the strings, so any of them can stay
 * null when it is not set in the attribute usage.
 */
using System;
using System.Runtime.CompilerServices;

namespace CalsaLia.Common
{
	public class MultiLangDescriptionAttribute : Attribute
	{
		private string _engDes;

		private string _rusDes;

		private string _engDetailedDesPrefix;

		private string _rusDetailedDesPrefix;

		public string EngDes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._engDes;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._engDes = value;
			}
		}

		public string RusDes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._rusDes;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._rusDes = value;
			}
		}

		public string EngDetailedDesPrefix
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._engDetailedDesPrefix;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._engDetailedDesPrefix = value;
			}
		}

		/// <summary>
		/// RusDetailedDesPrevix is the property that reads and writes _rusDetailedDesPrefix.
		/// </summary>
		public string RusDetailedDesPrevix
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this._rusDetailedDesPrefix;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this._rusDetailedDesPrefix = value;
			}
		}
	}
}
