/*
 * Compile-time build settings: feature flags, version, identifiers and store links. AppURL is
 * formed at compile time by appending AppBundleID to the store's details link. AllPurchaseTokens
 * gathers four purchase IDs from Constants in a static readonly array, because arrays cannot be
 * constants.
 */
using UnityEngine;

public static class PBProjectProperties {
	public const	bool	UndergroundVersion = false;
	public const	bool	PaidVersion = false;
	public const	bool	HasAds = true;
	public const	bool	BannersEnabled = false;

	public const	string	AppVersion = "1.3.0";
	public const	string	AppBundleID = "com.yourcompany.candybubbledrop";
	public const	string	AppTitle = "Candy Bubble Drop";
	public const	string	CompanyName = "Your Company";
	public const	string	CompanyURL = "http://www.yourcompany.example";
	public const	string	AppURL = "https://play.google.com/store/apps/details?id=" + AppBundleID;
	public const	string	FacebookPageURL = "https://www.facebook.com/YOUR_FACEBOOK_PAGE";
	public const	string	AllAppsLink = "https://play.google.com/store/apps/developer?id=YOUR_DEVELOPER_NAME";

	public static readonly string[] AllPurchaseTokens = new string[]{Constants.Purchase100GemsID, Constants.Purchase50GemsID, Constants.Purchase30GemsID, Constants.Purchase10GemsID};
}
