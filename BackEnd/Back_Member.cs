using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

using BackEnd.Util;
using BackEnd.Value;

using static BackEnd.Util.ServerNetWork;
using static BackEnd.Util.FinishChecker;

namespace BackEnd
{
    public class Back_Member
    {
        #region PrivateValue
        private static Back_Member Instance;
        private static System.Object syncRoot = new System.Object();
        #endregion

        #region ToLoadValue
        private string clientAppId;
        private string packageName;
        private string appSignatureKey;

        private string os;
        private string osVersion;
        private string deviceModel;
        private string hashString;

        private string serverStatus;
        #endregion
        public static Back_Member InitInstance(string clientAppId, string packageName, string appSignatureKey,
                     string os, string osVersion, string deviceModel, string hashString, bool isDevelop)
        {
            if (Instance == null)
            {
                lock (syncRoot)
                {
                    if (Instance == null)
                    {
                        Instance = new Back_Member(
                            clientAppId, packageName, appSignatureKey, os, osVersion, deviceModel, hashString, isDevelop
                            );
                    }
                }
            }
            return Instance;
        }

        private Back_Member(string clientAppId, string packageName, string appSignatureKey,
                            string os, string osVersion, string deviceModel, string hashString, bool isDevelop)
        {
            this.clientAppId = clientAppId;
            this.packageName = packageName;
            this.appSignatureKey = appSignatureKey;

            this.os = os;
            this.osVersion = osVersion;
            this.deviceModel = deviceModel;
            this.hashString = hashString;

            if (isDevelop)
            {
                serverStatus = "t";
            }
            else
            {
                serverStatus = "l";
            }
        }

        ~Back_Member() {

        }

        /// <summary>
        /// Returns the initialized instance, or null if it has not been initialized.
        /// </summary>
        internal static Back_Member GetInstance()
        {
            if (Instance != null)
            {
                return Instance;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Federation signup.
        /// </summary>
        public BackendReturnObject SignUp(string accessToken, FederationType type, string etc = "")
        {

            Param param = new Param();

            param.Add("app_id",         packageName);
            param.Add("access_token",   accessToken);
            param.Add("os",             os);
            param.Add("os_version",     osVersion);
            param.Add("google_hash",    hashString);
            param.Add("device",         deviceModel);
            param.Add("type",           type.ToString().ToLower());
            param.Add("etc",            etc);


            SortedList sortedList = param.GetValue();
            string json = param.GetJson();
            byte[] send = System.Text.Encoding.UTF8.GetBytes(json);

            DateTime date = DateTime.UtcNow;
            string currentTime = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request = new RequestArgument();
            request.InDate = currentTime;
            request.RequestUrl = URLS.FEDERATION_URL;
            request.List = sortedList;

            BackendReturnObject result = ServerNetWork.GetInstance().SIGNPOST(request, serverStatus);
            Debug.Log("SignUp result " + result);
            if (Int16.Parse(result.GetStatusCode()) <= 400)
            {
                SaveToken(result);
            }
            return result;
        }
        /// <summary>
        /// Sign up with custom ID and password.
        /// </summary>
        public BackendReturnObject CustomSignUp(string id, string password, string etc = "")
        {
            Param param = new Param();

            param.Add("app_id",     packageName);
            param.Add("os",         os);
            param.Add("os_version", osVersion);
            param.Add("google_hash",hashString);
            param.Add("device",     deviceModel);
            param.Add("type",       "customSignUp");
            param.Add("etc",        etc);

            param.Add("customGamerId", id);
            param.Add("customGamerPassword", password);

            SortedList sortedList = param.GetValue();
            string json = param.GetJson();

            byte[] send = System.Text.Encoding.UTF8.GetBytes(json);

            DateTime date = DateTime.UtcNow;
            string currentTime = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request = new RequestArgument();
            request.InDate = currentTime;
            request.RequestUrl = URLS.FEDERATION_URL;
            request.List = sortedList;

            BackendReturnObject result = ServerNetWork.GetInstance().SIGNPOST(request,    serverStatus);
            
            if (Int16.Parse(result.GetStatusCode()) <= 400)
            {
                SaveToken(result);
            }
            return result;
        }
        /// <summary>
        /// Re-acquires the access token and refresh token using the stored ones, and saves the new ones.
        /// </summary>
        public BackendReturnObject Login()
        {
            BackendReturnObject result = RegenerateToken(Value.Token.accessToken, Value.Token.refreshToken);
            if(Int16.Parse(result.GetStatusCode()) <= 400)
            {
                SaveToken(result);
            }

            return result;
        }
        /// <summary>
        /// Login with custom ID and password.
        /// </summary>
        public BackendReturnObject CustomLogin(string id, string password)
        {
            Param param = new Param();

            param.Add("app_id",     packageName);
            param.Add("os",         os);
            param.Add("os_version", osVersion);
            param.Add("google_hash",hashString);
            param.Add("device",     deviceModel);
            param.Add("type",       "customLogin");
            param.Add("etc",        "");

            param.Add("customGamerId", id);
            param.Add("customGamerPassword", password);

            SortedList sortedList = param.GetValue();
            string json = param.GetJson();
            byte[] send = System.Text.Encoding.UTF8.GetBytes(json);

            DateTime date = DateTime.UtcNow;
            string currentTime = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request = new RequestArgument();
            request.InDate = currentTime;
            request.RequestUrl = URLS.FEDERATION_URL;
            request.List = sortedList;

            BackendReturnObject result = ServerNetWork.GetInstance().SIGNPOST(request,    serverStatus);

            if (Int16.Parse(result.GetStatusCode()) <= 400)
            {
                SaveToken(result);
            }
            return result;
        }
        /// <summary>
        /// Revoke the access-token.
        /// 
        /// The currently valid access token and the device information is sent to the server to revoke the access token.
        /// </summary>
        public BackendReturnObject Logout()
        {

            Param param = new Param();

            param.Add("app_id",         packageName);
            param.Add("os",             os);
            param.Add("os_version",     osVersion);
            param.Add("google_hash",    hashString);
            param.Add("device",         deviceModel);
            param.Add("access_token",   Token.accessToken);

            SortedList sortedList = param.GetValue();
            string json = param.GetJson();
            byte[] send = System.Text.Encoding.UTF8.GetBytes(json);

            DateTime date = DateTime.UtcNow;
            string currentTime = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request = new RequestArgument();
            request.InDate = currentTime;
            request.RequestUrl = URLS.TOKEN_DELETE;
            request.List = sortedList;

            return ServerNetWork.GetInstance().DeleteToken(request);
        }
        /// <summary>
        /// Withdraws the user's account.
        /// </summary>
        public BackendReturnObject SignOut()
        {
            DateTime date = DateTime.UtcNow;
            string currentTime = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request = new RequestArgument();
            request.InDate = currentTime;
            request.RequestUrl = URLS.SIGNOUT_URL;

            return ServerNetWork.GetInstance().DELETE(request);
        }

        /// <summary>
        /// Updates a nickname of a user.
        /// </summary>
        public BackendReturnObject UpdateNickname(bool duplication, string nickname)
        {
            return CreateNickname(duplication, nickname);
        }
        /// <summary>
        /// Create a nickname of a user.
        /// </summary>
        public BackendReturnObject CreateNickname(bool duplication, string nickname)
        {
            Param param = new Param();

            param.Add("duplication",   duplication.ToString().ToLower());
            param.Add("nickname",   nickname);

            SortedList sortedList = param.GetValue();
            string json = param.GetJson();
            byte[] send = System.Text.Encoding.UTF8.GetBytes(json);

            DateTime date = DateTime.UtcNow;
            string currentTime = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request = new RequestArgument();
            request.InDate = currentTime;
            request.RequestUrl = URLS.NICKNAME_URL;
            request.List = sortedList;

            return ServerNetWork.GetInstance().POST(request);
        }

        /// <summary>
        /// This is an api that changes the user's federation account to a custom account.
        /// </summary>
        public BackendReturnObject PlusFederationToCustom(string federationToken, FederationType type)
        {

            Param param = new Param();

            param.Add("app_id", packageName);
            param.Add("access_token", Value.Token.accessToken);
            param.Add("federation_access_token", federationToken);
            param.Add("grant_type", "change_type");
            param.Add("os_version", osVersion);
            param.Add("device", deviceModel);
            param.Add("type", type.ToString().ToLower());


            SortedList sortedList = param.GetValue();
            string json = param.GetJson();
            byte[] send = System.Text.Encoding.UTF8.GetBytes(json);

            DateTime date = DateTime.UtcNow;
            string currentTime = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request = new RequestArgument();
            request.InDate = currentTime;
            request.RequestUrl = URLS.TOKEN_GENERATE;
            request.List = sortedList;

            return ServerNetWork.GetInstance().SIGNPOST(request, serverStatus);
        }

        /// <summary>
        /// Obtains user information from the server.
        /// </summary>
        public BackendReturnObject GetUserInfo()
        {
            string url                  = URLS.USER_INFO;
            DateTime date               = DateTime.UtcNow;
            string currentTime          = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request     = new RequestArgument();
            request.InDate              = currentTime;
            request.RequestUrl          = url;

            return ServerNetWork.GetInstance().GET(request);

        }

        /// <summary>
        ///     An asynchronous version of SignUp.
        ///     A callback is called when a task is done.
        /// </summary>
        /// <param name="isfinish"> Be called upon completion.</param>
        public void SignUp(string accessToken, FederationType type, string etc, isCompleted isfinish)
        {
            Param param = new Param();

            param.Add("app_id", packageName);
            param.Add("access_token", accessToken);
            param.Add("os", os);
            param.Add("os_version", osVersion);
            param.Add("google_hash", hashString);
            param.Add("device", deviceModel);
            param.Add("type", type.ToString().ToLower());
            param.Add("etc", etc);


            SortedList sortedList   = param.GetValue();
            string json             = param.GetJson();
            byte[] send             = System.Text.Encoding.UTF8.GetBytes(json);

            DateTime date           = DateTime.UtcNow;
            string currentTime      = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request     = new RequestArgument();
            request.InDate              = currentTime;
            request.RequestUrl          = URLS.FEDERATION_URL;
            request.List                = sortedList;
             
            OFO ofo = ServerNetWork.GetInstance().SIGNPOST;           //function as argument , return function
            ofo.BeginInvoke(request, serverStatus, ar => { FinishChecker.GetInstance().resultCheck(ar, isfinish); }, null);
        }
         
        /// <summary>
        /// An asynchronous version of CustomSignUp.
        /// </summary>
        public void CustomSignUp(string id, string password, string etc, isCompleted isfinish)
        {
            Param param = new Param();

            param.Add("app_id",     packageName);
            param.Add("os",         os);
            param.Add("os_version", osVersion);
            param.Add("google_hash",hashString);
            param.Add("device",     deviceModel);
            param.Add("type",       "customSignUp");
            param.Add("etc",        etc);

            param.Add("customGamerId", id);
            param.Add("customGamerPassword", password);

            SortedList sortedList   = param.GetValue();
            string json             = param.GetJson();

            byte[] send             = System.Text.Encoding.UTF8.GetBytes(json);

            DateTime date           = DateTime.UtcNow;
            string currentTime      = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request = new RequestArgument();
            request.InDate          = currentTime;
            request.RequestUrl      = URLS.FEDERATION_URL;
            request.List            = sortedList;

            OFO ofo = ServerNetWork.GetInstance().SIGNPOST;           //function as argument , return function
            ofo.BeginInvoke(request, serverStatus, ar => { FinishChecker.GetInstance().resultCheck(ar, isfinish); }, null);
        }
        /// <summary>
        /// An asynchronous version of Signout.
        /// A callback is called when a task is done.
        /// </summary>
        public void SignOut(isCompleted isfinish)
        {
            DateTime date = DateTime.UtcNow;
            string currentTime = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request = new RequestArgument();
            request.InDate = currentTime;
            request.RequestUrl = URLS.SIGNOUT_URL;
             
            OFO2 ofo = ServerNetWork.GetInstance().DELETE;           //function as argument , return function
            ofo.BeginInvoke(request, ar => { FinishChecker.GetInstance().resultCheck2(ar, isfinish); }, null);
        }

        /// <summary>
        /// An asynchronous version of Login.
        /// A callback is called when a task is done.
        /// </summary> 
        public void Login(isCompleted isfinish)
        {
            LOF lof = RegenerateToken;
            lof.BeginInvoke(Token.accessToken, Token.refreshToken, ar => { FinishChecker.GetInstance().login(ar, isfinish); }, null);
        }

        /// <summary>
        /// An asynchronous version of CustomLogin.
        /// A callback is called when a task is done.
        /// </summary>
        public void CustomLogin(string id, string password, isCompleted isfinish)
        {
            Param param = new Param();

            param.Add("app_id",         packageName);
            param.Add("os",             os);
            param.Add("os_version",     osVersion);
            param.Add("google_hash",    hashString);
            param.Add("device",         deviceModel);
            param.Add("type",           "customLogin");
            param.Add("etc",            "");


            param.Add("customGamerId", id);
            param.Add("customGamerPassword", password);

            SortedList sortedList = param.GetValue();
            string json = param.GetJson();
            byte[] send = System.Text.Encoding.UTF8.GetBytes(json);

            DateTime date = DateTime.UtcNow;
            string currentTime = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request = new RequestArgument();
            request.InDate = currentTime;
            request.RequestUrl = URLS.FEDERATION_URL;
            request.List = sortedList;
             
            OFO ofo = ServerNetWork.GetInstance().SIGNPOST;           //function as argument , return function
            ofo.BeginInvoke(request, serverStatus, ar => { FinishChecker.GetInstance().resultCheck(ar, isfinish); }, null);
        }

        /// <summary>
        /// An asynchronous version of Logout.
        /// A callback is called when a task is done.
        /// </summary>
        public void Logout(isCompleted isfinish)
        {

            Param param = new Param();

            param.Add("app_id", packageName);
            param.Add("os", os);
            param.Add("os_version", osVersion);
            param.Add("google_hash", hashString);
            param.Add("device", deviceModel);
            param.Add("access_token", Value.Token.accessToken);

            SortedList sortedList = param.GetValue();
            string json = param.GetJson();
            byte[] send = System.Text.Encoding.UTF8.GetBytes(json);

            DateTime date = DateTime.UtcNow;
            string currentTime = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request = new RequestArgument();
            request.InDate = currentTime;
            request.RequestUrl = URLS.TOKEN_DELETE;
            request.List = sortedList;

            OFO2 ofo = ServerNetWork.GetInstance().DeleteToken;           //function as argument , return function
            ofo.BeginInvoke(request, ar => { FinishChecker.GetInstance().resultCheck2(ar, isfinish); }, null);
        }

        /// <summary>
        /// An asynchronous version of UpdateNickname.
        /// A callback is called when a task is done.
        /// </summary>
        public void UpdateNickname(bool duplication, string nickname, isCompleted isfinish)
        {
            CreateNickname(duplication, nickname, isfinish);
        }

        /// <summary>
        /// An asynchronous version of CreateNickname.
        /// A callback is called when a task is done.
        /// </summary>
        public void CreateNickname(bool duplication, string nickname, isCompleted isfinish)
        {
            Param param = new Param();

            param.Add("duplication", duplication.ToString().ToLower());
            param.Add("nickname", nickname);

            SortedList sortedList = param.GetValue();
            string json = param.GetJson();
            byte[] send = System.Text.Encoding.UTF8.GetBytes(json);

            DateTime date = DateTime.UtcNow;
            string currentTime = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request = new RequestArgument();

            request.InDate = currentTime;
            request.RequestUrl = URLS.NICKNAME_URL;
            request.List = sortedList;

            OFO2 ofo = ServerNetWork.GetInstance().POST;           //function as argument , return function
            ofo.BeginInvoke(request, ar => { FinishChecker.GetInstance().resultCheck2(ar, isfinish); }, null);
        }

        /// <summary>
        /// An asynchronous version of PlusFederationToCustom.
        /// A callback is called when a task is done.
        /// </summary>
        public void PlusFederationToCustom(string federationToken, FederationType type, isCompleted isfinish)
        {

            Param param = new Param();

            param.Add("app_id", packageName);
            param.Add("access_token", Value.Token.accessToken);
            param.Add("federation_access_token", federationToken);
            param.Add("grant_type", "change_type");
            param.Add("os_version", osVersion);
            param.Add("device", deviceModel);
            param.Add("type", type.ToString().ToLower());

            SortedList sortedList = param.GetValue();
            string json = param.GetJson();
            byte[] send = System.Text.Encoding.UTF8.GetBytes(json);

            DateTime date = DateTime.UtcNow;
            string currentTime = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request = new RequestArgument();
            request.InDate = currentTime;
            request.RequestUrl = URLS.TOKEN_GENERATE;
            request.List = sortedList;

            OFO ofo = ServerNetWork.GetInstance().SIGNPOST;           //function as argument , return function
            ofo.BeginInvoke(request, serverStatus, ar => { FinishChecker.GetInstance().resultCheck(ar, isfinish); }, null);
        }
         
        /// <summary>
        /// An asynchronous version of GetUserInfo.
        /// A callback is called when a task is done.
        /// </summary>
        public void GetUserInfo(isCompleted isfinish)
        {
            string url = URLS.USER_INFO;
            DateTime date = DateTime.UtcNow;
            string currentTime = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request = new RequestArgument();
            request.InDate = currentTime;
            request.RequestUrl = url;

            OFO2 ofo = ServerNetWork.GetInstance().GET;           //function as argument , return function
            ofo.BeginInvoke(request, ar => { FinishChecker.GetInstance().resultCheck2(ar, isfinish); }, null);
        }

        /// <summary>
        /// Authorization code를 이용하여 token을 생성하는 함수.
        /// </summary>
        public BackendReturnObject SaveToken(BackendReturnObject result)
        {

            string StatusCode = (string)result.GetStatusCode();
            if(StatusCode == "200" || StatusCode == "201")
            {
                try
                {
                    if (result.GetAccessToken().Length > 0)
                    {
                        PlayerPrefs.SetString("access_token", result.GetAccessToken());
                        PlayerPrefs.SetString("refresh_token", result.GetrefreshToken());

                        Token.accessToken = result.GetAccessToken();
                        Token.refreshToken = result.GetrefreshToken();

#if UNITY_2017_1 || UNITY_2017_1_OR_NEWER
                        PlayerPrefs.Save();
#endif
                        return result;
                    }
                    else
                    { 
                        BackendReturnObject bro = GenerateToken(result.GetAuthorizeCode());
                        PlayerPrefs.SetString("access_token", bro.GetAccessToken());
                        PlayerPrefs.SetString("refresh_token", bro.GetrefreshToken());


                        Token.accessToken = bro.GetAccessToken();
                        Token.refreshToken = bro.GetrefreshToken();

#if UNITY_2017_1 || UNITY_2017_1_OR_NEWER
                        PlayerPrefs.Save();
#endif
                        return bro;
                    }
                }
                catch (Exception e)
                {
                    BackendReturnObject bro = GenerateToken(result.GetAuthorizeCode());
                    PlayerPrefs.SetString("access_token", bro.GetAccessToken());
                    PlayerPrefs.SetString("refresh_token", bro.GetrefreshToken());


                    Token.accessToken = bro.GetAccessToken();
                    Token.refreshToken = bro.GetrefreshToken();

#if UNITY_2017_1 || UNITY_2017_1_OR_NEWER
                    PlayerPrefs.Save();
#endif
                    return bro;
                }
            }
            else
            {
                return result;
            }

        }
        internal BackendReturnObject RegenerateToken(string access_token, string refresh_token)
        {
            Param param = new Param();

            param.Add("app_id",         packageName);
            param.Add("access_token",   access_token);
            param.Add("refresh_token",  refresh_token);
            param.Add("grant_type",     "refresh_token");
            param.Add("os",             os);
            param.Add("os_version",     osVersion);
            param.Add("google_hash",    hashString);
            param.Add("device",         deviceModel);

            SortedList sortedList = param.GetValue();
            string json = param.GetJson();
            byte[] send = System.Text.Encoding.UTF8.GetBytes(json);

            DateTime date = DateTime.UtcNow;
            string currentTime = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request = new RequestArgument();
            request.InDate = currentTime;
            request.RequestUrl = URLS.TOKEN_GENERATE;
            request.List = sortedList;

            return ServerNetWork.GetInstance().SIGNPOST(request, serverStatus);
        }

        internal BackendReturnObject GenerateToken(string authorization_code)
        {
            Param param = new Param();

            param.Add("app_id", packageName);
            param.Add("authorize_code", authorization_code);
            param.Add("grant_type", "authorization_code");
            param.Add("os", os);
            param.Add("os_version", osVersion);
            param.Add("google_hash", hashString);
            param.Add("device", deviceModel);

            SortedList sortedList = param.GetValue();
            string json = param.GetJson();
            byte[] send = System.Text.Encoding.UTF8.GetBytes(json);

            DateTime date = DateTime.UtcNow;
            string currentTime = (date.ToLocalTime()).ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument request = new RequestArgument();
            request.InDate = currentTime;
            request.RequestUrl = URLS.TOKEN_GENERATE;
            request.List = sortedList;

            return ServerNetWork.GetInstance().SIGNPOST(request, serverStatus); ;
        }
    }
}
