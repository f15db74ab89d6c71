/*
 * Wraps the room endpoints under URLS.ROOM_URL: listing, reading, creating, deleting, joining,
 * leaving and updating rooms. Each operation builds a URL, a local timestamp and, for some, a
 * Param list, then sends a RequestArgument through GET, POST, PUT or DELETE on the ServerNetWork
 * singleton. A room's URL is ROOM_URL plus "/" and the room id, and membership adds "/user". The
 * blocking overloads return the BackendReturnObject directly. The overloads taking
 * FinishChecker.isCompleted send the same request through a delegate's BeginInvoke and pass the
 * IAsyncResult and callback to FinishChecker.resultCheck2.
 */
using System;
using System.Text;
using BackEnd.Util;
using BackEnd.Value;
using UnityEngine;

namespace BackEnd.Game
{
    public class _Room
    {
        /// <summary>
        /// The constructor stores none of its arguments, and the finalizer is empty; every call
        /// depends only on URLS and the ServerNetWork singleton.
        /// </summary>
        public _Room(string clientAppId, string appSignatureKey, string osVersion, string deviceModel)
        {
        }

        ~_Room()
        {
        }

        /// <summary>
        /// GET on the collection URL itself, with no Param list, so List stays unset on the
        /// RequestArgument.
        /// </summary>
        public BackendReturnObject GetRommList()
        {
            string url = URLS.ROOM_URL;
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url
            };

            return ServerNetWork.GetInstance().GET(requestArgument);
        }

        public BackendReturnObject GetRoom(string roomId)
        {
            // The room id is concatenated as it is, without escaping. For id r1 the URL is
            // ROOM_URL/r1, and a null id gives ROOM_URL/ because concatenation treats null as
            // empty.
            string url = URLS.ROOM_URL + "/" + roomId;
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url,
            };

            return ServerNetWork.GetInstance().GET(requestArgument);
        }

        public BackendReturnObject CreateRoom(string title, string state, string gameInfo)
        {
            // POST on the collection URL creates a room, with title, state and gameInfo as its
            // body parameters.
            string url = URLS.ROOM_URL;
            Param param = new Param();
            param.Add("title", title);
            param.Add("state", state);
            param.Add("gameInfo", gameInfo);
            var list = param.GetValue();
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url,
                List = list
            };

            return ServerNetWork.GetInstance().POST(requestArgument);
        }

        public BackendReturnObject DeleteRoom(string roomId)
        {
            // DELETE on the room URL removes the room itself, while ExitRoom sends DELETE to the
            // /user sub-resource below it.
            string url = URLS.ROOM_URL +"/"+roomId;
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url,
            };

            return ServerNetWork.GetInstance().DELETE(requestArgument);
        }

        public BackendReturnObject JoinRoom(string roomId)
        {
            // Joining POSTs to the room's /user sub-resource with an empty Param list. A null
            // roomId concatenates as empty and yields ROOM_URL//user.
            string url = URLS.ROOM_URL +"/"+ roomId + "/user";
            Param param = new Param();
            var list = param.GetValue();
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url,
                List = list
            };

            return ServerNetWork.GetInstance().POST(requestArgument);
        }

        public BackendReturnObject ExitRoom(string roomId)
        {
            // Leaving uses DELETE on the same /user URL that JoinRoom POSTs to.
            string url = URLS.ROOM_URL + "/"+roomId + "/user";
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url,
            };

            return ServerNetWork.GetInstance().DELETE(requestArgument);
        }

        /// <summary>
        /// Arguments left at their defaults go to Param.Add as empty strings, just like supplied
        /// values. All three keys are added on every call.
        /// </summary>
        public BackendReturnObject UpdateRoom(string roomId, string title = "", string state = "", string gameInfo = "")
        {
            string url = URLS.ROOM_URL +"/" + roomId;
            Param param = new Param();
            param.Add("title", title);
            param.Add("state", state);
            param.Add("gameInfo", gameInfo);
            var list = param.GetValue();
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            string content = param.GetJson();
            var body = Encoding.UTF8.GetBytes(content);

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url,
                List = list
            };

            // PUT targets the single-room URL, the same URL that GetRoom reads and DeleteRoom
            // removes.
            return ServerNetWork.GetInstance().PUT(requestArgument);
        }

        public void GetRommList(FinishChecker.isCompleted isfinish)
        {
            string url = URLS.ROOM_URL;
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url,
            };

            // GET is bound as a delegate so BeginInvoke can run it asynchronously. This method
            // returns before the request finishes.
            Func<RequestArgument, BackendReturnObject> caller =
                ServerNetWork.GetInstance().GET;
            // The lambda runs when GET completes and passes its IAsyncResult, together with
            // isfinish, to resultCheck2.
            caller.BeginInvoke(requestArgument, ar =>
            {
                FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }

        public void GetRoom(string roomId , FinishChecker.isCompleted isfinish)
        {
            // Builds the same URL as the blocking GetRoom, so the same unescaped-id and null-id
            // cases apply.
            string url = URLS.ROOM_URL + "/" + roomId;
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url,
            };

            Func<RequestArgument, BackendReturnObject> caller =
                ServerNetWork.GetInstance().GET;
            caller.BeginInvoke(requestArgument, ar =>
            {
                FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }

        public void DeleteRoom(string roomId, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.ROOM_URL +"/"+roomId;
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url,
            };

            // DELETE on the room URL, sent asynchronously, so the room may still exist when this
            // method returns.
            Func<RequestArgument, BackendReturnObject> caller =
                ServerNetWork.GetInstance().DELETE;
            caller.BeginInvoke(requestArgument, ar =>
            {
                FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }

        public void CreateRoom(string title, string state,string gameInfo, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.ROOM_URL;
            // Same three body parameters as the blocking CreateRoom, added in the same order.
            Param param = new Param();
            param.Add("title", title);
            param.Add("state", state);
            param.Add("gameInfo", gameInfo);
            var list = param.GetValue();
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url,
                List = list
            };

            Func<RequestArgument, BackendReturnObject> caller =
                ServerNetWork.GetInstance().POST;
            caller.BeginInvoke(requestArgument, ar =>
            {
                FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }
        
        public void JoinRoom(string roomId, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.ROOM_URL +"/"+roomId + "/user";
            // Like the blocking JoinRoom, sends an empty Param list to the /user sub-resource.
            Param param = new Param();
            var list = param.GetValue();
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url,
                List = list
            };

            Func<RequestArgument, BackendReturnObject> caller =
                ServerNetWork.GetInstance().POST;
            caller.BeginInvoke(requestArgument, ar =>
            {
                FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }
        
        public void ExitRoom(string roomId, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.ROOM_URL + "/"+roomId + "/user";
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url,
            };

            // Asynchronous DELETE on the /user sub-resource, the reverse of the asynchronous
            // JoinRoom.
            Func<RequestArgument, BackendReturnObject> caller =
                ServerNetWork.GetInstance().DELETE;
            caller.BeginInvoke(requestArgument, ar =>
            {
                FinishChecker.GetInstance().resultCheck2(ar, isfinish); 
            }, null);
        }

        /// <summary>
        /// Unlike the blocking UpdateRoom, this overload has no empty-string defaults, so all three
        /// fields must be given.
        /// </summary>
        public void UpdateRoom(string roomId, string title, string state, string gameInfo, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.ROOM_URL +"/" + roomId;
            Param param = new Param();
            param.Add("title", title);
            param.Add("state", state);
            param.Add("gameInfo", gameInfo);
            var list = param.GetValue();
            string indate = DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            string content = param.GetJson();
            var body = Encoding.UTF8.GetBytes(content);

            RequestArgument requestArgument = new RequestArgument
            {
                InDate = indate,
                RequestUrl = url,
                List = list
            };

            // PUT is bound as a delegate, and its completion reaches isfinish through resultCheck2
            // in the lambda below.
            Func<RequestArgument, BackendReturnObject> caller =
                ServerNetWork.GetInstance().PUT;
            caller.BeginInvoke(requestArgument, ar =>
            {
                FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }
    }
}
