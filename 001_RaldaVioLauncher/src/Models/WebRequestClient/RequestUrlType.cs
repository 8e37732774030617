/*
 * Server request kinds with explicit values from 1 to 22, so zero names no member. They cover
 * account, feedback, bug report, file, asset bundle, avatar and achievement requests.
 */
namespace RaldaVio.Launcher.Models.WebRequestClient
{
	public enum RequestUrlType
	{
		CREATE_ACC = 1,
		LOG_IN = 2,
		CHANGE_PASS = 3,
		FORGOT_PASS = 4,
		FEEDBACK = 5,
		MANAGE_ACC = 6,
		LOG_IN_AS_GUEST = 7,
		BUG_REPORT_CREATE = 8,
		BUG_REPORT_ADD_FILE = 9,
		BUG_REPORT_SEND_TO_ADMIN = 10,
		GET_IP_ONLINE_COUNTER = 11,
		JWT_LOG_IN = 12,
		UPLOAD_PROFILE_IMAGE = 13,
		DOWNLOAD_FILE = 14,
		RESET_POS = 15,
		ASSET_BUNDLE_ONE = 16,
		ASSET_BUNDLE_PREVIEW = 17,
		ASSET_BUNDLE_ALL = 18,
		ASSET_BUNDLE_BY_TYPE = 19,
		ASSET_BUNDLE_ALL_BLOCKCHAIN = 20,
		CHANGE_SELECTED_AVATAR = 21,
		GET_USER_ACHIEVEMENTS = 22
    }
}
