/*
 * Holds the endpoint names, path prefixes, auth scheme names, content type and timing constants
 * used by the server code. It also has helpers that pick the API and bundle path prefixes from the
 * environment in the general settings. Those helpers read the settings on every call, while the
 * server key bytes are built once and then kept in a static field.
 */
using System.Text;
using UnityEngine;

public static class ConstantsNetwork
{
	public const string ADD_API_REQUEST = "api/?op=";
	public const string BUNDLES = "bundles";
	public const string GET_SAVES = "state.load";
	public const string UPLOAD_SAVES = "state.save";
	public const string STATE_CHECK = "state.check";
	public const string BUNDLES_LOAD = "bundles/";
	public const string DEV_BUNDLES_PATH = "bundles/";
	public const string STAGING_BUNDLES_PATH = "v2-bundles/";
	public const string NEW_DEV_ADD_API_REQUEST = "api/";
	public const string NEW_STAGING_ADD_API_REQUEST = "v2/";
	/// <summary>
	/// The true flag makes any use of this constant a compile error, not just a warning, which
	/// forces callers onto SPECIAL_OFFERS_WITH_SEGMENTS.
	/// </summary>
	[System.Obsolete("Use SPECIAL_OFFERS_WITH_SEGMENTS instead", true)]
	public const string SPECIAL_OFFERS = "offers";
	public const string SPECIAL_OFFERS_WITH_SEGMENTS = "offers.list";
	public const string VERSIONS = "versions";
	public const string ADVERTISING = "advertising";
	public const string EVENTS = "events";
	public const string INVITATIONS = "invitations";
	public const string FB_NOTIFICATIONS = "notifications.enqueue";
	public const string LINK_LOGIN = "link.login";
	public const string LINK_SERVICE = "link.service";
	public const string TRACK_EVENT = "track";
	public const string TRACK_DEPOSIT = "track.deposit";
    public const string TRACK_OFFLINE = "track.offline";
	public const string GIFTS_INCOMING = "gifts.list";
	public const string GIFTS_SEND = "gifts.send";
	public const string GIFTS_ACCEPT = "gifts.accept";

	public const int AUTO_CHECKER_DEFAULT_INTERVAL = 20;
	public const int MAX_SERVER_TIME_SPAN = 40;

	public const string FACEBOOK_AUTH = "Facebook";
	public const string BEARER_AUTH = "Bearer";
	public const string SESSION_AUTH = "Session";
	public const string MSGPACK_CONTENT = "application/msgpack";

	public const string TIMEOUT_ERROR = "Timeout error";

	private const string SKEY = "YOUR_SERVER_KEY";

	public const float CHECK_TIMEOUT_TIME = 40;
	//Раз в 5 кадров чекаем запрос
	public const int MIN_FRAME_COUNT = 5;
	public const float API_REQUEST_TIMEOUT_TIME = 30;
	public const int API_REQUEST_MIN_FRAME_COUNT = 4;

	/// <summary>
	/// Filled on the first call to GetServerKeyBytes and then returned as the same array to every
	/// caller, so writing into the returned array changes it for all later callers.
	/// </summary>
	private static byte[] _sKeyBytes;

	public static byte[] GetServerKeyBytes()
	{
		if (_sKeyBytes == null)
		{
			// UTF-8 encoding of the private key constant, done once per process.
			_sKeyBytes = Encoding.UTF8.GetBytes(SKEY);
		}

		return _sKeyBytes;
	}

	public static string GetBaseURL()
	{
		return ResourceManager.GetGeneralSettings().GetBaseURL();
	}

	public static string GetApiReq()
	{
		var environment = ResourceManager.GetGeneralSettings().Environment;
		// Staging and Production both get the v2 prefix; any other environment value falls through
		// to the dev prefix.
		return environment == GeneralSettings.EEnvironment.Staging || environment == GeneralSettings.EEnvironment.Production
			? NEW_STAGING_ADD_API_REQUEST
			: NEW_DEV_ADD_API_REQUEST;
	}

	public static string GetBundlePath()
	{
		var environment = ResourceManager.GetGeneralSettings().Environment;
		// Uses the same environment split as GetApiReq, so the bundle prefix and the API prefix
		// always change together.
		return environment == GeneralSettings.EEnvironment.Staging || environment == GeneralSettings.EEnvironment.Production
			? STAGING_BUNDLES_PATH
			: DEV_BUNDLES_PATH;
	}

	public static string GetBundleType()
	{
		// The bundle type is just the platform type, and that is fixed to android whatever
		// platform the game runs on.
		return GetPlatformType();
	}

	public static string GetPlatformType()
	{
		return "android";
	}
}
