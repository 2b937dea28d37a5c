/*
 * Converts amounts between currencies through the dollar, using configured ratios of dollars per
 * euro and per pound. It also maps between Currencies and AmountUnits and between currencies and
 * their symbols. Play money, points and chips are worth zero in any real currency. Unknown is
 * treated as dollars.
 */
using System;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
	public static class CurrencyExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double DollarTo(this int amount, Currencies currency)
		{
			switch ( currency )
			{
				case Currencies.Dollar:
				case Currencies.Unknown:
					return amount;
				case Currencies.Euro:
					return amount / ConfigCurrencies.I.EuroToUsdRatio;
				case Currencies.Pound:
					return amount / ConfigCurrencies.I.PountToUsdRatio;
				case Currencies.PlayMoney:
					// Non-cash currencies have no dollar value, so any amount converts to 0.
					return 0;
				case Currencies.Points:
					return 0;
				case Currencies.Chips:
					return 0;
			}
			throw new NotImplementedException();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double DollarTo(this double amount, Currencies currency)
		{
			switch ( currency )
			{
				case Currencies.Dollar:
				case Currencies.Unknown:
					return amount;
				case Currencies.Euro:
					return amount / ConfigCurrencies.I.EuroToUsdRatio;
				case Currencies.Pound:
					return amount / ConfigCurrencies.I.PountToUsdRatio;
				case Currencies.PlayMoney:
					return 0;
				case Currencies.Points:
					return 0;
				case Currencies.Chips:
					return 0;
			}
			throw new NotImplementedException();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Currencies ToCurrency(this AmountUnits units)
		{
			switch ( units )
			{
				case AmountUnits.USD:
					return Currencies.Dollar;
				case AmountUnits.EUR:
					return Currencies.Euro;
				case AmountUnits.GBP:
					return Currencies.Pound;
			}
			throw new NotImplementedException();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static AmountUnits ToAmountUnits(this Currencies currency)
		{
			switch ( currency )
			{
				case Currencies.Dollar:
					return AmountUnits.USD;
				case Currencies.Euro:
					return AmountUnits.EUR;
				case Currencies.Pound:
					return AmountUnits.GBP;
				case Currencies.PlayMoney:
					return AmountUnits.Chip;
			}
			throw new NotImplementedException();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double ToDollar(this double value, Currencies currency)
		{
			switch ( currency )
			{
				case Currencies.Dollar:
				case Currencies.Unknown:
					return value;
				case Currencies.Euro:
					return value * ConfigCurrencies.I.EuroToUsdRatio;
				case Currencies.Pound:
					return value * ConfigCurrencies.I.PountToUsdRatio;
				case Currencies.PlayMoney:
					return 0;
				case Currencies.Points:
					return 0;
				case Currencies.Chips:
					return 0;
			}
			throw new NotImplementedException();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static float ToDollar(this float value, Currencies currency)
		{
			return (float)ToDollar((double)value, currency);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double InMainCurrency(this int value, Currencies from)
		{
			return ConvertCurrencies(value, from, ConfigCurrencies.I.MainCurrency);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double ConvertCurrencies(this int value, Currencies from, Currencies to)
		{
			return ConvertCurrencies((double)value, from, to);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static float ConvertCurrencies(this float value, Currencies from, Currencies to)
		{
			return (float)ConvertCurrencies((double)value, from, to);
		}

		/// <summary>
		/// Goes through the dollar: 10 euros to pounds with ratios 1.1 and 1.25 gives 11 dollars,
		/// then 8.8 pounds. Equal currencies return the value untouched, even for play money.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double ConvertCurrencies(this double value, Currencies from, Currencies to)
		{
			if ( from == to )
				return value;
			return ToDollar(value, from).DollarTo(to);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Currencies ReadCurrency(this string str)
		{
			switch ( str )
			{
				case "$":
					return Currencies.Dollar;
				case "€":
					return Currencies.Euro;
				case "£":
					return Currencies.Pound;
			}
			throw new InvalidOperationException();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ToAbbreviation(this Currencies currency)
		{
			switch ( currency )
			{
				case Currencies.Dollar:
					return "$";
				case Currencies.Euro:
					return "€";
				case Currencies.Pound:
					return "£";
				case Currencies.PlayMoney:
					return "Play Money";
				case Currencies.Points:
					return "Points";
				case Currencies.Unknown:
				case Currencies.Chips:
					return null;
			}
			throw new NotImplementedException();
		}
	}
}
