/*
 * Holds static rule tables and helpers for number plates, countries, clan symbols and trophy
 * leagues, plus the XP, star and plate-price formulas. The codes in COUNTRIES are joined once into
 * a cached regex alternation, and IsNumberPlateValid, NumberPlateCode and NumberPlateNumber all
 * build their patterns on it. A plate string therefore has the form CODE_XXXXX, with one to five
 * ASCII letters or digits after the underscore. NumberPlatePrice extracts that suffix and adds a
 * length-based price to a palindrome bonus. League lookups scan LEAUGES for the first inclusive
 * trophy range, and season timing counts fixed blocks of minutes from BeginningOfTimes.
 */
using System;
using System.Text.RegularExpressions;

namespace LorleMex
{
	/// <summary>
	/// Every member is static, and the only field assigned after initialisation is the lazily built
	/// regex list. The nested Leauge, CountryInfo and NumberPlate classes are plain field holders
	/// whose instances live in the readonly arrays below. readonly stops an array from being
	/// replaced, but its elements and their fields stay writable, so a change to an entry at
	/// runtime is seen by every caller.
	/// </summary>
	public static class GameRules
	{
		/// <summary>
		/// 20160 minutes is 14 days (20160 / 60 / 24). LeagueDropTimeForAttackTime writes the
		/// literal 20160 instead of reading this constant, so a change to the season length has to
		/// be made in both places.
		/// </summary>
		public const int SeasonDuarationInMinutes = 20160;

		/// <summary>
		/// Sixty-two characters: ten digits, then lowercase, then uppercase ASCII letters. This is
		/// the same set the plate and clan-name regexes accept through [a-zA-Z0-9], so the two
		/// should stay in step if either one changes.
		/// </summary>
		public static readonly string NUMBERCHARACTERS = "1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

		/// <summary>
		/// Cache for the "AE|SA|...|VIP" alternation. It stays null until CountriesRegExList first
		/// runs and is then reused for the life of the process. Because it is built only once,
		/// edits to COUNTRIES made after the first plate check do not reach the patterns.
		/// </summary>
		private static string countriesRegExList;

		/// <summary>
		/// One entry per country code, holding the resource paths for the plate shown in the game
		/// world and for the menu, sell, buy and flag variants. Every entry except VIP points at
		/// the same Default prefabs; VIP has its own Vip prefabs in every slot except the flag. The
		/// codes appear in the same order as in COUNTRIES and COUNTRY_INFOS, but nothing here
		/// enforces that, and whether a plate string is valid is decided by COUNTRIES alone.
		/// </summary>
		public static readonly GameRules.NumberPlate[] NUMBERPLATES = new GameRules.NumberPlate[]
		{
			new GameRules.NumberPlate
			{
				// Code is the prefix of a plate string before the underscore, e.g. "AE" in
				// "AE_123".
				Code = "AE",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "SA",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "KW",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "QA",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "OM",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "UK",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "US",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "CA",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "CN",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "IN",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "AR",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "AU",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "BH",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "AF",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "AL",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "DZ",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "BE",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "BR",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "BG",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "KH",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "CL",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "CO",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "CR",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "HR",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "CU",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "CY",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "CZ",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "CD",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "DK",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "DO",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "EC",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "EG",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "ET",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "FJ",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "FI",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "FR",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "DE",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "GH",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "HT",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "VA",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "HK",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "HU",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "IS",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "ID",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "IR",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "IQ",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "IE",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "IT",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "JM",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "JP",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "JO",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "KZ",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "KE",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "LB",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "LR",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "LY",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "LT",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "MK",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "MG",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "MY",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "MX",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "MA",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "NP",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "NL",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "NZ",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "NG",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "KP",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "NO",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "PK",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "PE",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "PH",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "PL",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "PT",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "PR",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "CG",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "RO",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "RU",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "RS",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "SG",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "ZA",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "KR",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "ES",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "LK",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "SD",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "SE",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "CH",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "SY",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "TW",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "TZ",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "TH",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "TT",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "TR",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "UG",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "UA",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "UY",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "UZ",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "VE",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "VN",
				InGamePrefab = "NumberPlate/DefaultNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			},
			new GameRules.NumberPlate
			{
				Code = "VIP",
				InGamePrefab = "NumberPlate/DefaultVipNumberPlate3D",
				MenuPrefab = "NumberPlate/DefaultVipNumberPlateUI",
				MenuPrefabSell = "NumberPlate/DefaultVipSellNumberPlateUI",
				MenuPrefabBuy = "NumberPlate/DefaultVipBuyNumberPlateUI",
				MenuPrefabFlag = "NumberPlate/DefaultNumberPlateUIFlag"
			}
		};

		/// <summary>
		/// Source of the alternation in CountriesRegExList. A plate is valid only if its prefix is
		/// exactly one of these strings, compared case-sensitively, so "AE_1" passes and "ae_1"
		/// fails. Every entry is alphanumeric, which is why the codes can be joined into a regex
		/// without escaping. A code containing a metacharacter such as "." or "+" would change the
		/// meaning of every plate pattern. "VIP" is the only entry longer than two letters.
		/// </summary>
		public static readonly string[] COUNTRIES = new string[]
		{
			"AE",
			"SA",
			"KW",
			"QA",
			"OM",
			"UK",
			"US",
			"CA",
			"CN",
			"IN",
			"AR",
			"AU",
			"BH",
			"AF",
			"AL",
			"DZ",
			"BE",
			"BR",
			"BG",
			"KH",
			"CL",
			"CO",
			"CR",
			"HR",
			"CU",
			"CY",
			"CZ",
			"CD",
			"DK",
			"DO",
			"EC",
			"EG",
			"ET",
			"FJ",
			"FI",
			"FR",
			"DE",
			"GH",
			"HT",
			"VA",
			"HK",
			"HU",
			"IS",
			"ID",
			"IR",
			"IQ",
			"IE",
			"IT",
			"JM",
			"JP",
			"JO",
			"KZ",
			"KE",
			"LB",
			"LR",
			"LY",
			"LT",
			"MK",
			"MG",
			"MY",
			"MX",
			"MA",
			"NP",
			"NL",
			"NZ",
			"NG",
			"KP",
			"NO",
			"PK",
			"PE",
			"PH",
			"PL",
			"PT",
			"PR",
			"CG",
			"RO",
			"RU",
			"RS",
			"SG",
			"ZA",
			"KR",
			"ES",
			"LK",
			"SD",
			"SE",
			"CH",
			"SY",
			"TW",
			"TZ",
			"TH",
			"TT",
			"TR",
			"UG",
			"UA",
			"UY",
			"UZ",
			"VE",
			"VN",
			"VIP"
		};

		/// <summary>
		/// Display data for each code: a flag resource path and an English name. GetFlagOfCountry
		/// searches this array by Code and returns the Flag path without its "theme1/HD/" prefix.
		/// </summary>
		public static readonly GameRules.CountryInfo[] COUNTRY_INFOS = new GameRules.CountryInfo[]
		{
			new GameRules.CountryInfo
			{
				// Every Flag path is "theme1/HD/Flags/flag_" followed by the code, so
				// GetFlagOfCountry turns this one into "Flags/flag_AE".
				Code = "AE",
				Flag = "theme1/HD/Flags/flag_AE",
				Name = "United Arab Emirates"
			},
			new GameRules.CountryInfo
			{
				Code = "SA",
				Flag = "theme1/HD/Flags/flag_SA",
				Name = "Saudi Arabia"
			},
			new GameRules.CountryInfo
			{
				Code = "KW",
				Flag = "theme1/HD/Flags/flag_KW",
				Name = "Kuwait"
			},
			new GameRules.CountryInfo
			{
				Code = "QA",
				Flag = "theme1/HD/Flags/flag_QA",
				Name = "Qatar"
			},
			new GameRules.CountryInfo
			{
				Code = "OM",
				Flag = "theme1/HD/Flags/flag_OM",
				Name = "Oman"
			},
			new GameRules.CountryInfo
			{
				Code = "UK",
				Flag = "theme1/HD/Flags/flag_UK",
				Name = "United Kingdom"
			},
			new GameRules.CountryInfo
			{
				Code = "US",
				Flag = "theme1/HD/Flags/flag_US",
				Name = "United States Of America"
			},
			new GameRules.CountryInfo
			{
				Code = "CA",
				Flag = "theme1/HD/Flags/flag_CA",
				Name = "Canada"
			},
			new GameRules.CountryInfo
			{
				Code = "CN",
				Flag = "theme1/HD/Flags/flag_CN",
				Name = "China"
			},
			new GameRules.CountryInfo
			{
				Code = "IN",
				Flag = "theme1/HD/Flags/flag_IN",
				Name = "India"
			},
			new GameRules.CountryInfo
			{
				Code = "AR",
				Flag = "theme1/HD/Flags/flag_AR",
				Name = "Argentina"
			},
			new GameRules.CountryInfo
			{
				Code = "AU",
				Flag = "theme1/HD/Flags/flag_AU",
				Name = "Australia"
			},
			new GameRules.CountryInfo
			{
				Code = "BH",
				Flag = "theme1/HD/Flags/flag_BH",
				Name = "Bahrain"
			},
			new GameRules.CountryInfo
			{
				Code = "AF",
				Flag = "theme1/HD/Flags/flag_AF",
				Name = "Afghanistan"
			},
			new GameRules.CountryInfo
			{
				Code = "AL",
				Flag = "theme1/HD/Flags/flag_AL",
				Name = "Albania"
			},
			new GameRules.CountryInfo
			{
				Code = "DZ",
				Flag = "theme1/HD/Flags/flag_DZ",
				Name = "Algeria"
			},
			new GameRules.CountryInfo
			{
				Code = "BE",
				Flag = "theme1/HD/Flags/flag_BE",
				Name = "Belgium"
			},
			new GameRules.CountryInfo
			{
				Code = "BR",
				Flag = "theme1/HD/Flags/flag_BR",
				Name = "Brazil"
			},
			new GameRules.CountryInfo
			{
				Code = "BG",
				Flag = "theme1/HD/Flags/flag_BG",
				Name = "Bulgaria"
			},
			new GameRules.CountryInfo
			{
				Code = "KH",
				Flag = "theme1/HD/Flags/flag_KH",
				Name = "Cambodia"
			},
			new GameRules.CountryInfo
			{
				Code = "CL",
				Flag = "theme1/HD/Flags/flag_CL",
				Name = "Chile"
			},
			new GameRules.CountryInfo
			{
				Code = "CO",
				Flag = "theme1/HD/Flags/flag_CO",
				Name = "Colombia"
			},
			new GameRules.CountryInfo
			{
				Code = "CR",
				Flag = "theme1/HD/Flags/flag_CR",
				Name = "Costa Rica"
			},
			new GameRules.CountryInfo
			{
				Code = "HR",
				Flag = "theme1/HD/Flags/flag_HR",
				Name = "Croatia"
			},
			new GameRules.CountryInfo
			{
				Code = "CU",
				Flag = "theme1/HD/Flags/flag_CU",
				Name = "Cuba"
			},
			new GameRules.CountryInfo
			{
				Code = "CY",
				Flag = "theme1/HD/Flags/flag_CY",
				Name = "Cyprus"
			},
			new GameRules.CountryInfo
			{
				Code = "CZ",
				Flag = "theme1/HD/Flags/flag_CZ",
				Name = "Czech Republic"
			},
			new GameRules.CountryInfo
			{
				Code = "CD",
				Flag = "theme1/HD/Flags/flag_CD",
				Name = "Democratic Republic of the Congo"
			},
			new GameRules.CountryInfo
			{
				Code = "DK",
				Flag = "theme1/HD/Flags/flag_DK",
				Name = "Denmark"
			},
			new GameRules.CountryInfo
			{
				Code = "DO",
				Flag = "theme1/HD/Flags/flag_DO",
				Name = "Dominican Republic"
			},
			new GameRules.CountryInfo
			{
				Code = "EC",
				Flag = "theme1/HD/Flags/flag_EC",
				Name = "Ecuador"
			},
			new GameRules.CountryInfo
			{
				Code = "EG",
				Flag = "theme1/HD/Flags/flag_EG",
				Name = "Egypt"
			},
			new GameRules.CountryInfo
			{
				Code = "ET",
				Flag = "theme1/HD/Flags/flag_ET",
				Name = "Ethiopia"
			},
			new GameRules.CountryInfo
			{
				Code = "FJ",
				Flag = "theme1/HD/Flags/flag_FJ",
				Name = "Fiji"
			},
			new GameRules.CountryInfo
			{
				Code = "FI",
				Flag = "theme1/HD/Flags/flag_FI",
				Name = "Finland"
			},
			new GameRules.CountryInfo
			{
				Code = "FR",
				Flag = "theme1/HD/Flags/flag_FR",
				Name = "France"
			},
			new GameRules.CountryInfo
			{
				Code = "DE",
				Flag = "theme1/HD/Flags/flag_DE",
				Name = "Germany"
			},
			new GameRules.CountryInfo
			{
				Code = "GH",
				Flag = "theme1/HD/Flags/flag_GH",
				Name = "Ghana"
			},
			new GameRules.CountryInfo
			{
				Code = "HT",
				Flag = "theme1/HD/Flags/flag_HT",
				Name = "Haiti"
			},
			new GameRules.CountryInfo
			{
				Code = "VA",
				Flag = "theme1/HD/Flags/flag_VA",
				Name = "Holy See (Vatican City)"
			},
			new GameRules.CountryInfo
			{
				Code = "HK",
				Flag = "theme1/HD/Flags/flag_HK",
				Name = "Hong Kong"
			},
			new GameRules.CountryInfo
			{
				Code = "HU",
				Flag = "theme1/HD/Flags/flag_HU",
				Name = "Hungary"
			},
			new GameRules.CountryInfo
			{
				Code = "IS",
				Flag = "theme1/HD/Flags/flag_IS",
				Name = "Iceland"
			},
			new GameRules.CountryInfo
			{
				Code = "ID",
				Flag = "theme1/HD/Flags/flag_ID",
				Name = "Indonesia"
			},
			new GameRules.CountryInfo
			{
				Code = "IR",
				Flag = "theme1/HD/Flags/flag_IR",
				Name = "Iran"
			},
			new GameRules.CountryInfo
			{
				Code = "IQ",
				Flag = "theme1/HD/Flags/flag_IQ",
				Name = "Iraq"
			},
			new GameRules.CountryInfo
			{
				Code = "IE",
				Flag = "theme1/HD/Flags/flag_IE",
				Name = "Ireland"
			},
			new GameRules.CountryInfo
			{
				Code = "IT",
				Flag = "theme1/HD/Flags/flag_IT",
				Name = "Italy"
			},
			new GameRules.CountryInfo
			{
				Code = "JM",
				Flag = "theme1/HD/Flags/flag_JM",
				Name = "Jamaica"
			},
			new GameRules.CountryInfo
			{
				Code = "JP",
				Flag = "theme1/HD/Flags/flag_JP",
				Name = "Japan"
			},
			new GameRules.CountryInfo
			{
				Code = "JO",
				Flag = "theme1/HD/Flags/flag_JO",
				Name = "Jordan"
			},
			new GameRules.CountryInfo
			{
				Code = "KZ",
				Flag = "theme1/HD/Flags/flag_KZ",
				Name = "Kazakhstan"
			},
			new GameRules.CountryInfo
			{
				Code = "KE",
				Flag = "theme1/HD/Flags/flag_KE",
				Name = "Kenya"
			},
			new GameRules.CountryInfo
			{
				Code = "LB",
				Flag = "theme1/HD/Flags/flag_LB",
				Name = "Lebanon"
			},
			new GameRules.CountryInfo
			{
				Code = "LR",
				Flag = "theme1/HD/Flags/flag_LR",
				Name = "Liberia"
			},
			new GameRules.CountryInfo
			{
				Code = "LY",
				Flag = "theme1/HD/Flags/flag_LY",
				Name = "Libya"
			},
			new GameRules.CountryInfo
			{
				Code = "LT",
				Flag = "theme1/HD/Flags/flag_LT",
				Name = "Lithuania"
			},
			new GameRules.CountryInfo
			{
				Code = "MK",
				Flag = "theme1/HD/Flags/flag_MK",
				Name = "Macedonia"
			},
			new GameRules.CountryInfo
			{
				Code = "MG",
				Flag = "theme1/HD/Flags/flag_MG",
				Name = "Madagascar"
			},
			new GameRules.CountryInfo
			{
				Code = "MY",
				Flag = "theme1/HD/Flags/flag_MY",
				Name = "Malaysia"
			},
			new GameRules.CountryInfo
			{
				Code = "MX",
				Flag = "theme1/HD/Flags/flag_MX",
				Name = "Mexico"
			},
			new GameRules.CountryInfo
			{
				Code = "MA",
				Flag = "theme1/HD/Flags/flag_MA",
				Name = "Morocco"
			},
			new GameRules.CountryInfo
			{
				Code = "NP",
				Flag = "theme1/HD/Flags/flag_NP",
				Name = "Nepal"
			},
			new GameRules.CountryInfo
			{
				Code = "NL",
				Flag = "theme1/HD/Flags/flag_NL",
				Name = "Netherlands"
			},
			new GameRules.CountryInfo
			{
				Code = "NZ",
				Flag = "theme1/HD/Flags/flag_NZ",
				Name = "New Zealand"
			},
			new GameRules.CountryInfo
			{
				Code = "NG",
				Flag = "theme1/HD/Flags/flag_NG",
				Name = "Nigeria"
			},
			new GameRules.CountryInfo
			{
				Code = "KP",
				Flag = "theme1/HD/Flags/flag_KP",
				Name = "North Korea"
			},
			new GameRules.CountryInfo
			{
				Code = "NO",
				Flag = "theme1/HD/Flags/flag_NO",
				Name = "Norway"
			},
			new GameRules.CountryInfo
			{
				Code = "PK",
				Flag = "theme1/HD/Flags/flag_PK",
				Name = "Pakistan"
			},
			new GameRules.CountryInfo
			{
				Code = "PE",
				Flag = "theme1/HD/Flags/flag_PE",
				Name = "Peru"
			},
			new GameRules.CountryInfo
			{
				Code = "PH",
				Flag = "theme1/HD/Flags/flag_PH",
				Name = "Philippines"
			},
			new GameRules.CountryInfo
			{
				Code = "PL",
				Flag = "theme1/HD/Flags/flag_PL",
				Name = "Poland"
			},
			new GameRules.CountryInfo
			{
				Code = "PT",
				Flag = "theme1/HD/Flags/flag_PT",
				Name = "Portugal"
			},
			new GameRules.CountryInfo
			{
				Code = "PR",
				Flag = "theme1/HD/Flags/flag_PR",
				Name = "Puerto Rico"
			},
			new GameRules.CountryInfo
			{
				Code = "CG",
				Flag = "theme1/HD/Flags/flag_CG",
				Name = "Republic of the Congo"
			},
			new GameRules.CountryInfo
			{
				Code = "RO",
				Flag = "theme1/HD/Flags/flag_RO",
				Name = "Romania"
			},
			new GameRules.CountryInfo
			{
				Code = "RU",
				Flag = "theme1/HD/Flags/flag_RU",
				Name = "Russia"
			},
			new GameRules.CountryInfo
			{
				Code = "RS",
				Flag = "theme1/HD/Flags/flag_RS",
				Name = "Serbia"
			},
			new GameRules.CountryInfo
			{
				Code = "SG",
				Flag = "theme1/HD/Flags/flag_SG",
				Name = "Singapore"
			},
			new GameRules.CountryInfo
			{
				Code = "ZA",
				Flag = "theme1/HD/Flags/flag_ZA",
				Name = "South Africa"
			},
			new GameRules.CountryInfo
			{
				Code = "KR",
				Flag = "theme1/HD/Flags/flag_KR",
				Name = "South Korea"
			},
			new GameRules.CountryInfo
			{
				Code = "ES",
				Flag = "theme1/HD/Flags/flag_ES",
				Name = "Spain"
			},
			new GameRules.CountryInfo
			{
				Code = "LK",
				Flag = "theme1/HD/Flags/flag_LK",
				Name = "Sri Lanka"
			},
			new GameRules.CountryInfo
			{
				Code = "SD",
				Flag = "theme1/HD/Flags/flag_SD",
				Name = "Sudan"
			},
			new GameRules.CountryInfo
			{
				Code = "SE",
				Flag = "theme1/HD/Flags/flag_SE",
				Name = "Sweden"
			},
			new GameRules.CountryInfo
			{
				Code = "CH",
				Flag = "theme1/HD/Flags/flag_CH",
				Name = "Switzerland"
			},
			new GameRules.CountryInfo
			{
				Code = "SY",
				Flag = "theme1/HD/Flags/flag_SY",
				Name = "Syria"
			},
			new GameRules.CountryInfo
			{
				Code = "TW",
				Flag = "theme1/HD/Flags/flag_TW",
				Name = "Taiwan"
			},
			new GameRules.CountryInfo
			{
				Code = "TZ",
				Flag = "theme1/HD/Flags/flag_TZ",
				Name = "Tanzania"
			},
			new GameRules.CountryInfo
			{
				Code = "TH",
				Flag = "theme1/HD/Flags/flag_TH",
				Name = "Thailand"
			},
			new GameRules.CountryInfo
			{
				Code = "TT",
				Flag = "theme1/HD/Flags/flag_TT",
				Name = "Trinidad and Tobago"
			},
			new GameRules.CountryInfo
			{
				Code = "TR",
				Flag = "theme1/HD/Flags/flag_TR",
				Name = "Turkey"
			},
			new GameRules.CountryInfo
			{
				Code = "UG",
				Flag = "theme1/HD/Flags/flag_UG",
				Name = "Uganda"
			},
			new GameRules.CountryInfo
			{
				Code = "UA",
				Flag = "theme1/HD/Flags/flag_UA",
				Name = "Ukraine"
			},
			new GameRules.CountryInfo
			{
				Code = "UY",
				Flag = "theme1/HD/Flags/flag_UY",
				Name = "Uruguay"
			},
			new GameRules.CountryInfo
			{
				Code = "UZ",
				Flag = "theme1/HD/Flags/flag_UZ",
				Name = "Uzbekistan"
			},
			new GameRules.CountryInfo
			{
				Code = "VE",
				Flag = "theme1/HD/Flags/flag_VE",
				Name = "Venezuela"
			},
			new GameRules.CountryInfo
			{
				Code = "VN",
				Flag = "theme1/HD/Flags/flag_VN",
				Name = "Vietnam"
			},
			new GameRules.CountryInfo
			{
				Code = "VIP",
				Flag = "theme1/HD/Flags/flag_VIP",
				Name = "VIP"
			}
		};

		/// <summary>
		/// Clan symbol identifiers, paired by position with SYMBOLICONS, so SYMBOLS[i] maps to
		/// SYMBOLICONS[i]. The two arrays must keep the same length and order, because
		/// GetSymbolPath uses an index found in this array to read the other.
		/// </summary>
		public static readonly string[] SYMBOLS = new string[]
		{
			"teamsymbol1",
			"teamsymbol2",
			"teamsymbol3",
			"teamsymbol4",
			"teamsymbol5",
			"teamsymbol6",
			"teamsymbol7",
			"teamsymbol8",
			"teamsymbol9",
			"teamsymbol10"
		};

		/// <summary>
		/// Icon paths that parallel SYMBOLS. Entry 0 doubles as the fallback icon that
		/// GetSymbolPath returns for any symbol it does not recognise.
		/// </summary>
		public static readonly string[] SYMBOLICONS = new string[]
		{
			"clan_avatars/avatar01",
			"clan_avatars/avatar02",
			"clan_avatars/avatar03",
			"clan_avatars/avatar04",
			"clan_avatars/avatar05",
			"clan_avatars/avatar06",
			"clan_avatars/avatar07",
			"clan_avatars/avatar08",
			"clan_avatars/avatar09",
			"clan_avatars/avatar10"
		};

		public static readonly string[] CLANTYPES = new string[]
		{
			"ANYONE CAN JOIN",
			"INVITATION ONLY",
			"CLOSED"
		};

		/// <summary>
		/// Trophy leagues in ascending order. Their inclusive ranges are contiguous and do not
		/// overlap, running from 0 to int.MaxValue, so each non-negative trophy count falls in
		/// exactly one entry. The array index is the league ID used by GetLeagueID and
		/// GetLeagueByID, so inserting or reordering entries shifts every ID. NextName, NextRange
		/// and NextIcon describe the following tier for display. NextRange is a literal string and
		/// is not derived from the next entry's Min and Max, so both must be edited together.
		/// </summary>
		public static readonly GameRules.Leauge[] LEAUGES = new GameRules.Leauge[]
		{
			new GameRules.Leauge
			{
				// Min and BonusMoney are not set here and keep their default of 0, so this entry
				// covers 0 to 199 trophies and carries no bonus. It is also what GetLeauge returns
				// for inactive players, what GetLeagueByID returns for bad IDs, and the ID
				// GetLeagueID returns when nothing matches.
				Name = "NO LEAGUE",
				NextName = "CONTENDER Level 1",
				NextRange = "200-499",
				Icon = "Player_profile/empty_league",
				IconBorder = "Player_profile/unranked_border",
				NextIcon = "Player_profile/leauge_icon_bronze",
				Max = 199
			},
			new GameRules.Leauge
			{
				Min = 200,
				Max = 499,
				Name = "CONTENDER Level 1",
				NextName = "CONTENDER Level 2",
				NextRange = "500-599",
				Icon = "Player_profile/leauge_icon_bronze",
				IconBorder = "Player_profile/contender_border",
				NextIcon = "Player_profile/leauge_icon_bronze",
				BonusMoney = 700
			},
			new GameRules.Leauge
			{
				Min = 500,
				Max = 599,
				Name = "CONTENDER Level 2",
				NextName = "CONTENDER Level 3",
				NextRange = "600-799",
				Icon = "Player_profile/leauge_icon_bronze",
				IconBorder = "Player_profile/contender_border",
				NextIcon = "Player_profile/leauge_icon_bronze",
				BonusMoney = 900
			},
			new GameRules.Leauge
			{
				Min = 600,
				Max = 799,
				Name = "CONTENDER Level 3",
				NextName = "STUNTMAN Level 1",
				NextRange = "800-999",
				Icon = "Player_profile/leauge_icon_bronze",
				IconBorder = "Player_profile/contender_border",
				NextIcon = "Player_profile/leauge_icon_Silver",
				BonusMoney = 1100
			},
			new GameRules.Leauge
			{
				Min = 800,
				Max = 999,
				Name = "STUNTMAN Level 1",
				NextName = "STUNTMAN Level 2",
				NextRange = "1000-1199",
				Icon = "Player_profile/leauge_icon_Silver",
				IconBorder = "Player_profile/stuntman_border",
				NextIcon = "Player_profile/leauge_icon_Silver",
				BonusMoney = 3500
			},
			new GameRules.Leauge
			{
				Min = 1000,
				Max = 1199,
				Name = "STUNTMAN Level 2",
				NextName = "STUNTMAN Level 3",
				NextRange = "1200-1399",
				Icon = "Player_profile/leauge_icon_Silver",
				IconBorder = "Player_profile/stuntman_border",
				NextIcon = "Player_profile/leauge_icon_Silver",
				BonusMoney = 4000
			},
			new GameRules.Leauge
			{
				Min = 1200,
				Max = 1399,
				Name = "STUNTMAN Level 3",
				NextName = "PERFORMER Level 1",
				NextRange = "1400-1599",
				Icon = "Player_profile/leauge_icon_Silver",
				IconBorder = "Player_profile/stuntman_border",
				NextIcon = "Player_profile/leauge_icon_gold",
				BonusMoney = 4500
			},
			new GameRules.Leauge
			{
				Min = 1400,
				Max = 1599,
				Name = "PERFORMER Level 1",
				NextName = "PERFORMER Level 2",
				NextRange = "1600-1799",
				Icon = "Player_profile/leauge_icon_gold",
				IconBorder = "Player_profile/performer_border",
				NextIcon = "Player_profile/leauge_icon_gold",
				BonusMoney = 6500
			},
			new GameRules.Leauge
			{
				Min = 1600,
				Max = 1799,
				Name = "PERFORMER Level 2",
				NextName = "PERFORMER Level 3",
				NextRange = "1800-1999",
				Icon = "Player_profile/leauge_icon_gold",
				IconBorder = "Player_profile/performer_border",
				NextIcon = "Player_profile/leauge_icon_gold",
				BonusMoney = 7500
			},
			new GameRules.Leauge
			{
				Min = 1800,
				Max = 1999,
				Name = "PERFORMER Level 3",
				NextName = "MASTER Level 1",
				NextRange = "2000-2199",
				Icon = "Player_profile/leauge_icon_gold",
				IconBorder = "Player_profile/performer_border",
				NextIcon = "Player_profile/leauge_icon_diamond",
				BonusMoney = 8500
			},
			new GameRules.Leauge
			{
				Min = 2000,
				Max = 2199,
				Name = "MASTER Level 1",
				NextName = "MASTER Level 2",
				NextRange = "2200-2399",
				Icon = "Player_profile/leauge_icon_diamond",
				IconBorder = "Player_profile/master_border",
				NextIcon = "Player_profile/leauge_icon_diamond",
				BonusMoney = 10000
			},
			new GameRules.Leauge
			{
				Min = 2200,
				Max = 2399,
				Name = "MASTER Level 2",
				NextName = "MASTER Level 3",
				NextRange = "2400-2599",
				Icon = "Player_profile/leauge_icon_diamond",
				IconBorder = "Player_profile/master_border",
				NextIcon = "Player_profile/leauge_icon_diamond",
				BonusMoney = 11000
			},
			new GameRules.Leauge
			{
				Min = 2400,
				Max = 2599,
				Name = "MASTER Level 3",
				NextName = "GRAND MASTER Level 1",
				NextRange = "2600-2799",
				Icon = "Player_profile/leauge_icon_diamond",
				IconBorder = "Player_profile/master_border",
				NextIcon = "Player_profile/leauge_icon_platinum",
				BonusMoney = 12000
			},
			new GameRules.Leauge
			{
				Min = 2600,
				Max = 2799,
				Name = "GRAND MASTER Level 1",
				NextName = "GRAND MASTER Level 2",
				NextRange = "2800-2999",
				Icon = "Player_profile/leauge_icon_platinum",
				IconBorder = "Player_profile/grandmaster_border",
				NextIcon = "Player_profile/leauge_icon_platinum",
				BonusMoney = 15000
			},
			new GameRules.Leauge
			{
				Min = 2800,
				Max = 2999,
				Name = "GRAND MASTER Level 2",
				NextName = "GRAND MASTER Level 3",
				NextRange = "3000-3199",
				Icon = "Player_profile/leauge_icon_platinum",
				IconBorder = "Player_profile/grandmaster_border",
				NextIcon = "Player_profile/leauge_icon_platinum",
				BonusMoney = 20000
			},
			new GameRules.Leauge
			{
				Min = 3000,
				Max = 3199,
				Name = "GRAND MASTER Level 3",
				NextName = "LEGEND",
				NextRange = "3200+",
				Icon = "Player_profile/leauge_icon_platinum",
				IconBorder = "Player_profile/grandmaster_border",
				NextIcon = "Player_profile/leauge_icon_platinum",
				BonusMoney = 25000
			},
			new GameRules.Leauge
			{
				Min = 3200,
				Max = int.MaxValue,
				Name = "LEGEND",
				NextName = string.Empty,
				NextRange = string.Empty,
				Icon = "Player_profile/leauge_icon_platinum",
				IconBorder = "Player_profile/legend_border",
				NextIcon = "Player_profile/leauge_icon_platinum",
				BonusMoney = 45000
			}
		};

		/// <summary>
		/// Epoch for the season arithmetic in LeagueDropTimeForAttackTime. Its Kind is Unspecified,
		/// and subtracting it from another DateTime compares raw ticks without any time-zone
		/// conversion.
		/// </summary>
		public static readonly DateTime BeginningOfTimes = new DateTime(2012, 1, 7);

		/// <summary>
		/// Converts a total XP amount into a level, the XP gathered within that level (supXp) and
		/// the size of that level (totalSup). Each level costs 10% more than the one before it,
		/// rounded, and the growth is applied before the first comparison, so level 1 costs 110
		/// rather than 100. Example with XP 250: 250 ≥ 110 leaves 140 at level 2; 140 ≥ 121 leaves
		/// 19 at level 3; 19 &lt; 133 stops the loop. The result is level 3, supXp 19 and totalSup
		/// 133.
		/// </summary>
		public static void Calc_Level_SupXP(double XP, out int level, out int supXp, out int totalSup)
		{
			// Costs follow cost(n+1) = Round(cost(n) * 1.1), starting from baseXp, so the sequence
			// runs 110, 121, 133, 146, 161, 177 and so on.
			double growthRate = 0.1;
			int baseXp = 100;
			// Levels start at 1, and each cost paid in the loop moves the player up by one.
			level = 1;
			double required = (double)baseXp;
			// XP is truncated toward zero before use, so 109.9 counts as 109 and fractional XP
			// never completes a level. A negative XP stays negative, fails the first comparison
			// and yields level 1 with a negative supXp.
			double remaining = (double)((int)XP);
			// supXp is set before the loop so that an XP below the first cost of 110 is returned
			// unchanged as progress into level 1.
			supXp = (int)remaining;
			// The loop ends as soon as the remaining XP cannot pay for the next level. Costs grow
			// geometrically, so the number of passes grows only with the logarithm of XP.
			for (;;)
			{
				// Math.Round with no mode argument rounds an exact .5 to the nearest even integer.
				// Keeping required a whole number each time means every later cost is computed
				// from the rounded value, not from an exact 1.1 power.
				required = Math.Round(required + required * growthRate);
				// totalSup is written on every pass, including the one that breaks, so on return
				// it holds the cost of the level the player is in now, not the one just completed.
				totalSup = (int)required;
				// The comparison is strict, so XP exactly equal to a cost completes that level.
				// For example, XP 110 gives level 2 with supXp 0 and totalSup 121.
				if (remaining < required)
				{
					break;
				}
				// Paid costs are subtracted, so remaining is the XP left after every finished
				// level; supXp mirrors it as an int each time.
				remaining -= required;
				supXp = (int)remaining;
				level++;
			}
		}

		/// <summary>
		/// Maps a win percentage on a 0–100 scale to 0–3 stars through half-open bands: [0, 40)
		/// gives 0, [40, 70) gives 1, [70, 100) gives 2, and 100 or more gives 3. A fraction such
		/// as 0.85 is read as 0.85% and gets 0 stars. NaN fails every comparison and falls through
		/// to 3.
		/// </summary>
		public static int GetStars(double winPercentage)
		{
			// Exactly 40.0 is not below 40, so it earns the first star; the same boundary rule
			// applies at 70.0 and at 100.0.
			if (winPercentage < 40.0)
			{
				return 0;
			}
			if (winPercentage < 70.0)
			{
				return 1;
			}
			if (winPercentage < 100.0)
			{
				return 2;
			}
			return 3;
		}

		/// <summary>
		/// Compares characters in pairs from both ends moving inward and stops at the first
		/// mismatch. The comparison is ordinal per char, so case matters: "Aa" is not a palindrome.
		/// The bound Length / 2 + 1 checks one pair past the middle, which repeats a comparison
		/// already made in reverse and does not change the result. For "abba" the pairs checked are
		/// 0↔3, 1↔2 and 2↔1.
		/// </summary>
		public static bool IsPalindrome(string src)
		{
			bool result = true;
			// For odd lengths the extra pass compares the middle character with itself. For "aba",
			// i = 1 checks src[1] against src[1].
			for (int i = 0; i < src.Length / 2 + 1; i++)
			{
				if (src[i] != src[src.Length - i - 1])
				{
					// Breaking on the first mismatch avoids the remaining comparisons; the result
					// cannot return to true once it is false.
					result = false;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Base price by the length of the plate's number part: shorter numbers cost more, from
		/// 10000 for one character down to 100 for five. Lengths outside 1–5, including 0 and
		/// anything longer than five, cost 0. Valid plates are limited to 1–5 characters, so only
		/// the listed prices occur for them.
		/// </summary>
		public static int calculateCodePrice1(string code)
		{
			if (code.Length == 1)
			{
				return 10000;
			}
			if (code.Length == 2)
			{
				return 5000;
			}
			if (code.Length == 3)
			{
				return 2500;
			}
			if (code.Length == 4)
			{
				return 500;
			}
			if (code.Length == 5)
			{
				return 100;
			}
			// Reached for length 0 or for six or more characters; the price is 0 rather than an
			// error.
			return 0;
		}

		/// <summary>
		/// Palindrome bonus: the same length table as calculateCodePrice1, paid only when the
		/// number reads the same in both directions. A palindromic number therefore costs twice its
		/// base price. Every one-character number is a palindrome and always gets the bonus.
		/// </summary>
		public static int calculateCodePrice2(string code)
		{
			// The palindrome check runs before the length checks, so IsPalindrome sees every
			// string passed in, including ones whose length would otherwise price at 0.
			if (GameRules.IsPalindrome(code))
			{
				if (code.Length == 1)
				{
					return 10000;
				}
				if (code.Length == 2)
				{
					return 5000;
				}
				if (code.Length == 3)
				{
					return 2500;
				}
				if (code.Length == 4)
				{
					return 500;
				}
				if (code.Length == 5)
				{
					return 100;
				}
			}
			// Non-palindromes and palindromes longer than five characters both land here with no
			// bonus.
			return 0;
		}

		/// <summary>
		/// The price is the base price plus the palindrome bonus, computed on the part after the
		/// underscore. Examples: "US_7" gives 10000 + 10000 = 20000; "US_ab" gives 5000 + 0;
		/// "US_aba" gives 2500 + 2500 = 5000; "US_12321" gives 100 + 100 = 200. The integer sum is
		/// returned as a double.
		/// </summary>
		public static double NumberPlatePrice(string number, bool to_buy)
		{
			// An invalid plate string does not yield an empty number here: NumberPlateNumber falls
			// back to Config.AppName, and that string is then priced by its own length and
			// symmetry.
			string plateNumber = GameRules.NumberPlateNumber(number);
			return (double)(GameRules.calculateCodePrice1(plateNumber) + GameRules.calculateCodePrice2(plateNumber));
		}

		/// <summary>
		/// Matches the whole string: a known country code, an underscore, then 1–5 ASCII letters or
		/// digits, with the code compared case-sensitively. "US_ab12" passes, while "US_",
		/// "US_123456", "us_1" and "XX_1" fail. The full pattern string is rebuilt on each call,
		/// but the country alternation inside it comes from the cache. Regex.IsMatch throws
		/// ArgumentNullException for a null number.
		/// </summary>
		public static bool IsNumberPlateValid(string number)
		{
			// The "^(" and ")_" around the alternation group the codes, so the anchor and
			// underscore apply to every alternative rather than only to the first and last.
			return Regex.IsMatch(number, string.Concat(new string[]
			{
				"^(",
				GameRules.CountriesRegExList,
				")_",
				"[a-zA-Z0-9]{1,5}",
				"$"
			}));
		}

		/// <summary>
		/// Builds the cached alternation on first access by joining COUNTRIES with "|", e.g.
		/// "AE|SA|KW|...|VIP", and returns the stored string on later calls. It reads COUNTRIES[0]
		/// unconditionally, so COUNTRIES must never be empty.
		/// </summary>
		private static string CountriesRegExList
		{
			get
			{
				if (GameRules.countriesRegExList == null)
				{
					// The string starts from element 0, and each later element is added with a "|"
					// in front of it. This leaves no leading or trailing separator, which would
					// otherwise add an empty alternative that matches in front of any underscore.
					GameRules.countriesRegExList = GameRules.COUNTRIES[0];
					for (int i = 1; i < GameRules.COUNTRIES.Length; i++)
					{
						GameRules.countriesRegExList = GameRules.countriesRegExList + "|" + GameRules.COUNTRIES[i];
					}
				}
				return GameRules.countriesRegExList;
			}
		}

		/// <summary>
		/// Returns only the country prefix. It checks just that the string starts with a known code
		/// followed by "_" and does not check the rest, so "DE_toolong123" still yields "DE". A
		/// string with no recognised prefix yields string.Empty.
		/// </summary>
		public static string NumberPlateCode(string number)
		{
			// The "_" after the group marks where the code ends, so "USA_1" matches no code at all
			// and does not report "US".
			Match match = Regex.Match(number, "^(?<code>" + GameRules.CountriesRegExList + ")_");
			if (match.Success)
			{
				// The named group holds exactly the alternative that matched, without the
				// underscore.
				return match.Groups["code"].Value;
			}
			return string.Empty;
		}

		/// <summary>
		/// Extracts the 1–5 character number after the underscore, using the same whole-string rule
		/// as IsNumberPlateValid; for example, "JP_a1b" yields "a1b". The country group is captured
		/// but not returned.
		/// </summary>
		public static string NumberPlateNumber(string number)
		{
			Match match = Regex.Match(number, "^(?<country>" + GameRules.CountriesRegExList + ")_(?<number>[a-zA-Z0-9]{1,5})$");
			if (match.Success)
			{
				return match.Groups["number"].Value;
			}
			// Any string that fails the pattern, including one with a six-character number or an
			// unknown code, returns Config.AppName instead of string.Empty. Callers cannot tell
			// this fallback apart from a real number part with the same text.
			return Config.AppName;
		}

		/// <summary>
		/// Linear search of SYMBOLS; the matching index selects the icon from the parallel
		/// SYMBOLICONS array, e.g. "teamsymbol3" gives "clan_avatars/avatar03". Unknown or null
		/// symbols fall back to the first icon instead of failing, so the caller always gets a
		/// path.
		/// </summary>
		public static string GetSymbolPath(string symbol)
		{
			for (int i = 0; i < GameRules.SYMBOLS.Length; i++)
			{
				// String == compares by value and is false when symbol is null, so a null simply
				// falls through to the default.
				if (symbol == GameRules.SYMBOLS[i])
				{
					return GameRules.SYMBOLICONS[i];
				}
			}
			return GameRules.SYMBOLICONS[0];
		}

		/// <summary>
		/// Exact, case-sensitive membership test against SYMBOLS that returns false for null.
		/// Unlike GetSymbolPath, it reports unknown symbols instead of substituting a default, so
		/// the two can disagree: GetSymbolPath still returns an icon for a symbol that fails here.
		/// </summary>
		public static bool IsClanSymbolValid(string symbol)
		{
			string[] symbols = GameRules.SYMBOLS;
			for (int i = 0; i < symbols.Length; i++)
			{
				if (symbols[i] == symbol)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Accepts 3 to 20 ASCII letters or digits and nothing else. "Team42" passes, while "ab",
		/// "my clan" and names containing underscores or accented letters fail. The named group is
		/// not read; only Success matters. A null name makes Regex.Match throw.
		/// </summary>
		public static bool IsClanNameValid(string name)
		{
			Match match = Regex.Match(name, "^(?<name>[a-zA-Z0-9]{3,20})$");
			return match.Success;
		}

		public static bool IsClanTypeValid(int type)
		{
			return true;
		}

		public static bool IsClanTrophyValid(int trophy)
		{
			return true;
		}

		/// <summary>
		/// Direct index into LEAUGES with a bounds check. Any ID below 0, or at or past the end of
		/// the array, returns the NO LEAGUE entry at index 0, so a bad ID becomes unranked instead
		/// of throwing.
		/// </summary>
		public static GameRules.Leauge GetLeagueByID(int leagueID)
		{
			if (leagueID >= 0 && leagueID < GameRules.LEAUGES.Length)
			{
				return GameRules.LEAUGES[leagueID];
			}
			return GameRules.LEAUGES[0];
		}

		/// <summary>
		/// Returns the index of the first league whose inclusive range contains the trophy count.
		/// For example, 650 gives 3 (CONTENDER Level 3), 2000 gives 10 (MASTER Level 1) and 3200
		/// gives 16 (LEGEND). This index is the ID that GetLeagueByID expects.
		/// </summary>
		public static int GetLeagueID(int trophies)
		{
			for (int i = 0; i < GameRules.LEAUGES.Length; i++)
			{
				if (GameRules.LEAUGES[i].InRange(trophies))
				{
					return i;
				}
			}
			// Negative counts match no range and return 0, the same ID as 0–199 trophies, whereas
			// GetLeauge returns a separate "Error" entry for them.
			return 0;
		}

		/// <summary>
		/// Works like GetLeagueID but first requires recent activity. lastAttackAt is an OLE
		/// Automation date, a day count held as a double. If it is more than two days before the
		/// current UTC time, the player counts as unranked whatever their trophies. Otherwise the
		/// first league whose range holds the trophies is returned; for example, 1250 gives
		/// STUNTMAN Level 3. The entries returned come from the shared array, not copies.
		/// </summary>
		public static GameRules.Leauge GetLeauge(int trophies, double lastAttackAt)
		{
			// The window is measured from UtcNow, so lastAttackAt must also be an OA date taken
			// from UTC; a local-time value would shift the two-day window by the UTC offset.
			DateTime threshold = DateTime.UtcNow.AddDays(-2.0);
			double oadate = threshold.ToOADate();
			// Less-than is strict, so an attack exactly at the threshold still counts as recent. A
			// lastAttackAt of 0 lies far before any current threshold and always returns NO
			// LEAGUE.
			if (lastAttackAt < oadate)
			{
				return GameRules.LEAUGES[0];
			}
			// The scan stops at the first match; with the current non-overlapping ranges, array
			// order would only matter if two ranges overlapped.
			foreach (GameRules.Leauge leauge in GameRules.LEAUGES)
			{
				if (leauge.InRange(trophies))
				{
					return leauge;
				}
			}
			// Reached only for trophy counts that no entry covers. With the current table that
			// means negative counts, because entry 0 starts at 0 and LEGEND ends at int.MaxValue.
			// A new object named "Error" is built on each such call; its Min and BonusMoney are 0.
			return new GameRules.Leauge
			{
				Icon = "Player_profile/empty_league",
				IconBorder = "Player_profile/unranked_border",
				Max = 399,
				Name = "Error",
				NextIcon = string.Empty,
				NextName = string.Empty,
				NextRange = string.Empty
			};
		}

		/// <summary>
		/// Case-sensitive lookup by code: the first match's flag path is returned without
		/// "theme1/HD/", e.g. "FR" gives "Flags/flag_FR". Unknown codes, including lowercase forms
		/// such as "fr", return the literal "NotFound" rather than null or an empty string.
		/// </summary>
		public static string GetFlagOfCountry(string code)
		{
			for (int i = 0; i < GameRules.COUNTRY_INFOS.Length; i++)
			{
				if (GameRules.COUNTRY_INFOS[i].Code == code)
				{
					// Replace removes every occurrence of the prefix, not only a leading one; for
					// the current paths the prefix appears only once, at the start.
					return GameRules.COUNTRY_INFOS[i].Flag.Replace("theme1/HD/", string.Empty);
				}
			}
			return "NotFound";
		}

		/// <summary>
		/// Returns the end of the 14-day season that contains the attack. The attack time is
		/// measured in minutes from BeginningOfTimes and divided into 20160-minute blocks, and the
		/// end of the block it falls in is returned. An attack 3 days after the epoch (4320
		/// minutes) gives 4320 / 20160 = 0.21, which truncates to 0, so the drop time is 14 days
		/// after the epoch. An attack at exactly 20160 minutes already belongs to the next season
		/// and gives 28 days.
		/// </summary>
		public static DateTime LeagueDropTimeForAttackTime(double d)
		{
			// DateTime.FromOADate throws ArgumentException for values outside the OLE Automation
			// range. The result's Kind is Unspecified, the same as BeginningOfTimes, so the
			// subtraction below involves no time-zone conversion.
			DateTime attackTime = DateTime.FromOADate(d);
			double totalMinutes = (attackTime - GameRules.BeginningOfTimes).TotalMinutes;
			// The int cast truncates toward zero, and the + 1 moves from the start of the season
			// to its end. Because of the truncation, an attack less than one season before the
			// epoch also lands in season 0 and gets the drop time 14 days after the epoch. For
			// example, -3 days gives -0.21, which truncates to 0.
			int seasons = (int)(totalMinutes / 20160.0) + 1;
			// The season count is turned back into minutes from the epoch, so every drop time
			// falls exactly on a season boundary.
			return GameRules.BeginningOfTimes.AddMinutes((double)(seasons * 20160));
		}

		/// <summary>
		/// One trophy tier. Min and Max are inclusive bounds; Name, Icon and IconBorder describe
		/// this tier, the Next fields hold display text and an icon for the following tier, and
		/// BonusMoney is the amount attached to the tier. Fields left unset in an initializer
		/// default to 0 or null.
		/// </summary>
		public class Leauge
		{
			public string Name;

			public string Icon;

			public string IconBorder;

			public int Min;

			public int Max;

			public string NextName;

			public string NextRange;

			public string NextIcon;

			public int BonusMoney;

			/// <summary>
			/// Both ends are inclusive, so with adjacent tiers such as 200–499 and 500–599, a count
			/// of 499 falls in the first and 500 in the second. If Min were greater than Max, no
			/// count would match.
			/// </summary>
			public bool InRange(int trophies)
			{
				return trophies <= this.Max && trophies >= this.Min;
			}
		}

		/// <summary>
		/// Display record for one code: Code ties it to the plate prefixes in COUNTRIES, Flag is a
		/// resource path that still carries the "theme1/HD/" prefix, and Name is the English
		/// display name.
		/// </summary>
		public class CountryInfo
		{
			public string Code;

			public string Flag;

			public string Name;
		}

		/// <summary>
		/// Prefab paths for one plate style, chosen by Code: going by the paths, InGamePrefab is
		/// the 3D world object and the Menu fields are the UI variants for the plain, sell, buy and
		/// flag displays. Only the VIP entry points these fields at different prefabs from the
		/// default set.
		/// </summary>
		public class NumberPlate
		{
			public string Code;

			public string InGamePrefab;

			public string MenuPrefab;

			public string MenuPrefabSell;

			public string MenuPrefabBuy;

			public string MenuPrefabFlag;
		}
	}
}
