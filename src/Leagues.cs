/*
 * Maps league country codes to display names and supplies the ordered list of codes offered for
 * upload, plus a shorter fallback list for filtering. GetCountryName and GetLeagueCodesForUpload
 * cover the same 31 codes in the same order. The fallback list is cut from the upload list, so
 * reordering that list changes the fallback.
 */
using System.Collections.Generic;

public class Leagues {

	private static Dictionary<string, int> leagueIndexes;

	/// <summary>
	/// Codes not in the switch come back unchanged, so an unknown code such as "XX" displays as
	/// "XX" rather than failing.
	/// </summary>
	public static string GetCountryName (string countryCode) {
		switch (countryCode) {
			case "ES": return "Spain";
			case "DE": return "Germany";
			case "EN": return "England";
			case "FR": return "France";
			case "PT": return "Portugal";
			case "IT": return "Italy";
			case "PL": return "Poland";
			case "TR": return "Turkey";
			case "GR": return "Greece";
			case "NL": return "Netherlands";
			case "BE": return "Belgium";
			case "CH": return "Switzerland";
			case "HR": return "Croatia";
			case "SCO": return "Scotland";
			case "SE": return "Sweden";
			case "SRB": return "Serbia";
			case "RO": return "Romania";
			case "HU": return "Hungary";
			case "BG": return "Bulgaria";
			case "CY": return "Cyprus";
			case "DK": return "Denmark";
			case "CZ": return "Czech Republic";
			case "AT": return "Austria";
			case "RU": return "Russia";
			case "AR": return "Argentina";
			case "BR": return "Brazil";
			case "MX": return "Mexico";
			case "CO": return "Colombia";
			case "UY": return "Uruguay";
			case "US": return "USA";
			case "CL": return "Chile";
			default: return countryCode;
		}
	}

	/// <summary>
	/// Builds a new list on every call, so callers can modify the result without affecting later
	/// calls.
	/// </summary>
	public static List<string> GetLeagueCodesForUpload () {
		List<string> leagueList = new List<string>();
		leagueList.Add("ES");
		leagueList.Add("DE");
		leagueList.Add("EN");
		leagueList.Add("FR");
		leagueList.Add("PT");
		leagueList.Add("IT");
		leagueList.Add("PL");
		leagueList.Add("TR");
		leagueList.Add("GR");
		leagueList.Add("NL");
		leagueList.Add("BE");
		leagueList.Add("CH");
		leagueList.Add("HR");
		leagueList.Add("SCO");
		leagueList.Add("SE");
		leagueList.Add("SRB");
		leagueList.Add("RO");
		leagueList.Add("HU");
		leagueList.Add("BG");
		leagueList.Add("CY");
		leagueList.Add("DK");
		leagueList.Add("CZ");
		leagueList.Add("AT");
		leagueList.Add("RU");
		leagueList.Add("AR");
		leagueList.Add("BR");
		leagueList.Add("MX");
		leagueList.Add("CO");
		leagueList.Add("UY");
		leagueList.Add("US");
		leagueList.Add("CL");
		return leagueList;
	}

	/// <summary>
	/// Takes the first ten codes of the upload order, ES through NL; GetRange would throw if the
	/// upload list ever held fewer than ten.
	/// </summary>
	public static List<string> GetLeagueListFallbackForFilter () {
		return GetLeagueCodesForUpload().GetRange(0, 10);
	}
}
