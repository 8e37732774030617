/*
 * Builds full service URLs for each request type by joining a base address, chosen per service,
 * with a relative path. The constructor fills the path map. GetBaseURL picks the identity, bundle
 * or blockchain-avatar base from App.Config, and GetUrlByRequestType joins the base and the path.
 * Instance is a plain static that can be set and stays null until some code assigns it.
 */
using RaldaVio.Launcher.Models.WebRequestClient;
using System.Collections.Generic;

namespace RaldaVio.Launcher.Helpers
{
    public class RequestUrlHelper
    {
        /// <summary>
        /// Backing store for Instance; nothing in this class creates it.
        /// </summary>
        static RequestUrlHelper _instance;

        public RequestUrlHelper()
        {
            // Dictionary.Add throws on a repeated key, so each request type can appear only once,
            // though several types may share a path.
            _requestUrl = new Dictionary<RequestUrlType, string>();

            _requestUrl.Add(RequestUrlType.LOG_IN, "Account/login");
            _requestUrl.Add(RequestUrlType.LOG_IN_AS_GUEST, "Account/login");
            _requestUrl.Add(RequestUrlType.FORGOT_PASS, "Account/ForgotPassword");
            _requestUrl.Add(RequestUrlType.CREATE_ACC, "Account");
            _requestUrl.Add(RequestUrlType.CHANGE_PASS, "Account/ChangePassword");
            _requestUrl.Add(RequestUrlType.MANAGE_ACC, "Account");
            _requestUrl.Add(RequestUrlType.FEEDBACK, "Feedback");
            _requestUrl.Add(RequestUrlType.BUG_REPORT_CREATE, "BugReport/Create");
            _requestUrl.Add(RequestUrlType.BUG_REPORT_ADD_FILE, "BugReport/AddFile");
            _requestUrl.Add(RequestUrlType.BUG_REPORT_SEND_TO_ADMIN, "BugReport/SendReportToAdmin");
            _requestUrl.Add(RequestUrlType.GET_IP_ONLINE_COUNTER, "BugReport/SendReportToAdmin");
            _requestUrl.Add(RequestUrlType.JWT_LOG_IN, "Account");
            _requestUrl.Add(RequestUrlType.UPLOAD_PROFILE_IMAGE, "Account");
            _requestUrl.Add(RequestUrlType.DOWNLOAD_FILE, "Download");
            _requestUrl.Add(RequestUrlType.RESET_POS, "Account/SetLastPositionInVR");
            _requestUrl.Add(RequestUrlType.ASSET_BUNDLE_ONE, "Bundle/one");
            _requestUrl.Add(RequestUrlType.ASSET_BUNDLE_ALL, "Bundle/GetBundleInfoList");
            _requestUrl.Add(RequestUrlType.ASSET_BUNDLE_BY_TYPE, "Bundle/GetBundleInfoListByContentType");
            _requestUrl.Add(RequestUrlType.ASSET_BUNDLE_PREVIEW, "Bundle/preview");
            _requestUrl.Add(RequestUrlType.ASSET_BUNDLE_ALL_BLOCKCHAIN, "Avatars/getAvatarsWithSolanaAsync");
            _requestUrl.Add(RequestUrlType.CHANGE_SELECTED_AVATAR, "Account/SetModelAvatarUrl");
            _requestUrl.Add(RequestUrlType.GET_USER_ACHIEVEMENTS, "Account/GetUserAchievementDTO");
        }

        public static RequestUrlHelper Instance
        {
            get { return _instance; }
            set { _instance = value; }
        }

        /// <summary>
        /// A type with no entry gives an empty string. Otherwise the base and path are joined with
        /// no separator, so the base must end in a slash: a base ending in "/api/" plus
        /// "Account/login" gives ".../api/Account/login". If the config or its API section is null,
        /// the base is null and the result is just the relative path.
        /// </summary>
        public string GetUrlByRequestType(RequestUrlType typeUrl)
        {
            if (!_requestUrl.ContainsKey(typeUrl))
            {
                return "";
            }
            return GetBaseURL(typeUrl) + _requestUrl[typeUrl];
        }

        /// <summary>
        /// Every type in the path map has a case here. A type added to the map without a case gets
        /// an empty base and resolves to its bare relative path.
        /// </summary>
        public string GetBaseURL(RequestUrlType requestUrl)
        {
            switch (requestUrl)
            {
                case RequestUrlType.CREATE_ACC:
                case RequestUrlType.LOG_IN:
                case RequestUrlType.CHANGE_PASS:
                case RequestUrlType.FORGOT_PASS:
                case RequestUrlType.FEEDBACK:
                case RequestUrlType.MANAGE_ACC:
                case RequestUrlType.LOG_IN_AS_GUEST:
                case RequestUrlType.BUG_REPORT_CREATE:
                case RequestUrlType.BUG_REPORT_ADD_FILE:
                case RequestUrlType.BUG_REPORT_SEND_TO_ADMIN:
                case RequestUrlType.GET_IP_ONLINE_COUNTER:
                case RequestUrlType.JWT_LOG_IN:
                case RequestUrlType.UPLOAD_PROFILE_IMAGE:
                case RequestUrlType.DOWNLOAD_FILE:
                case RequestUrlType.RESET_POS:
                case RequestUrlType.CHANGE_SELECTED_AVATAR:
                case RequestUrlType.GET_USER_ACHIEVEMENTS:
                {
                    return App.Config?.API?.GetIdentityAPI();
                }
                case RequestUrlType.ASSET_BUNDLE_ONE:
                case RequestUrlType.ASSET_BUNDLE_PREVIEW:
                case RequestUrlType.ASSET_BUNDLE_ALL:
                case RequestUrlType.ASSET_BUNDLE_BY_TYPE:
                {
                    return App.Config?.API?.GetBundlesAPI();
                }
                case RequestUrlType.ASSET_BUNDLE_ALL_BLOCKCHAIN:
                {
                    return App.Config?.API?.GetBlockchainAvatarsAPI();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Filled only by the constructor and read by GetUrlByRequestType.
        /// </summary>
        private Dictionary<RequestUrlType, string> _requestUrl;

    }
}
