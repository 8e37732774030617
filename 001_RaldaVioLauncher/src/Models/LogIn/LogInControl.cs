/*
 * Builds the launcher's login web requests: by credentials, by a saved JWT, or as a guest. Each
 * method wraps the caller's onResponse in a callback. On success that callback passes the returned
 * user object to UserConfig; on failure it logs the error. It can show a success or error popup,
 * and finally calls onResponse. Any exception while building a request is logged, and the method
 * returns null instead of a request.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RaldaVio.Backend.Launcher.Login;
using RaldaVio.Backend.User;
using RaldaVio.Core.Helpers;
using RaldaVio.Core.Logger;
using RaldaVio.Launcher.Helpers;
using RaldaVio.Launcher.Models.AlertMessage;
using RaldaVio.Launcher.Models.PopUp;
using RaldaVio.Launcher.Models.User;
using RaldaVio.Launcher.Models.WebRequestClient;
using RaldaVio.Launcher.ViewModels;

namespace RaldaVio.Launcher.Models.LogIn
{
    public static class LogInControl
    {
        public static CustomWebRequest TryLogIn(LoginDTO login = null, Action<RequestState> onResponse = null, bool tokenFromStorage = false, bool showMessage = true, bool sendLogInRequest = true)
        {
            try
            {
                // Statuses other than SUCCESS and ERROR reach onResponse without changing user
                // state or showing anything.
                Action<RequestState> response = (res) =>
                {
                    if (res.Status == ResponseStatus.SUCCESS)
                    {
                        // sendLogInRequest is only passed through to UserConfig here.
                        UserConfig.Instance.DorranixUserLogIn(res.GetSuccessObj<DorranixUserDTO>(), sendLogInRequest);
                        if (showMessage)
                        {
                            MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs("LoggedIn Success!", MessageLevelType.SUCCESS));
                        }
                    }
                    else if (res.Status == ResponseStatus.ERROR)
                    {
                        if (showMessage)
                        {
                            MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs(res.Error.GetMessage(), MessageLevelType.ERROR));
                        }

                        Debugger.Log("User can`t login : " + res.Error.GetLogMessage());
                    }

                    onResponse?.Invoke(res);
                };

                string data = string.Empty;
                List<KeyValuePair<string, string>> headers = null;
                RequestUrlType type = RequestUrlType.LOG_IN;
                // A null DTO selects the token path. tokenFromStorage picks
                // StorageDataHelper.Token over UserConfig.Token, and the token is sent as the
                // Authorization header of a JWT_LOG_IN request with an empty body.
                if (login == null)
                {
                    string JWTToken = string.Empty;
                    if (tokenFromStorage)
                    {
                        JWTToken = StorageDataHelper.Token;
                    }
                    else
                    {
                        JWTToken = UserConfig.Token;
                    }
                    // An empty token fails at once. The callback runs synchronously with an ERROR
                    // state, so onResponse still fires and a popup appears when showMessage is
                    // set. Null is returned and no request is built.
                    if (string.IsNullOrEmpty(JWTToken))
                    {
                        response?.Invoke(new RequestState(ResponseStatus.ERROR, new ResponseError(0, "",
                                             "Can`t login by Token!\nToken is empty.")));
                        return null;
                    }
                    type = RequestUrlType.JWT_LOG_IN;
                    headers = new List<KeyValuePair<string, string>>();
                    headers.Add(new KeyValuePair<string, string>("Authorization", JWTToken));
                }
                else
                {
                    // Credentials are sent as the JSON body of a LOG_IN POST, with no extra
                    // headers.
                    data = JsonConvert.SerializeObject(login);
                }

                CustomWebRequest request = new CustomWebRequest();
                request.CreateRequest(type, Models.WebRequestClient.WebRequestType.POST, header: headers, data: data, response: response);
                // The returned request is the one the callback is attached to. Callers get null
                // both for an empty token and for a failure while building.
                return request;
            }
            catch (Exception e)
            {
                ExceptionHelper.GetLog(e, "Can`t login!");
            }

            return null;
        }
        
        /// <summary>
        /// Works like TryLogIn but without credentials or token: it sends a GET to LOG_IN_AS_GUEST,
        /// and on success hands the GuestUserDTO to UserConfig.GuestUserLogIn.
        /// </summary>
        public static CustomWebRequest TryLogInAsGuest(Action<RequestState> onResponse = null, bool showMessage = true, bool sendLogInRequest = true)
        {
            try
            {
                Action<RequestState> response = (res) =>
                {
                    if(res.Status == ResponseStatus.SUCCESS)
                    {
                        var guestUser = res.GetSuccessObj<GuestUserDTO>();
                        UserConfig.Instance.GuestUserLogIn(guestUser);
                        if(showMessage)
                        {
                            MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs("LoggedIn Success!", MessageLevelType.SUCCESS));
                        }
                    }
                    else if(res.Status == ResponseStatus.ERROR)
                    {
                        if(showMessage)
                        {
                            MainWindowViewModel.Instance?.ShowPopUp(PopUpType.ALERT_MESSAGE, new AlertMessageArgs(res.Error.GetMessage(), MessageLevelType.ERROR));
                        }
                        
                        Debugger.Log("User can`t as Guest : " + res.Error.GetLogMessage());
                    }
                    onResponse?.Invoke(res);
                };
                
                CustomWebRequest request = new CustomWebRequest();
                request.CreateRequest(RequestUrlType.LOG_IN_AS_GUEST, Models.WebRequestClient.WebRequestType.GET, response: response);
                return request;
            }
            catch (Exception e)
            {
                ExceptionHelper.GetLog(e, "Can`t login as Guest!");
            }

            return null;
        }
    }
}
