using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using BackEnd.Util;

using BackEnd.Value;
using LitJson;

namespace BackEnd.Game
{
    /// <summary>
    /// Thin wrapper over the game data table endpoints. Each operation comes in two forms: one
    /// blocks and returns the server answer, the other starts the request in the background and
    /// hands the result to a callback.
    /// </summary>
    public class GameInfoData
    {
        /// <summary>
        /// Lazily created shared instance. It is read without the lock first, so the common path
        /// after creation takes no lock.
        /// </summary>
        private static GameInfoData Instance = null;
        private static object syncRoot = new object();

        /// <summary>
        /// 여러 번 GameInfo()를 할 경우, 싱글톤을 지원합니다.
        /// </summary>
        public static GameInfoData InitInstance(string clientAppId, string appSignatureKey, string osVersion, string deviceModel)
        {
            // Double-checked locking. The inner check stops two threads that both saw null from
            // each building an instance.
            if (Instance == null)
            {
                lock (syncRoot)
                {
                    if (Instance == null)
                    {
                        // Only the first caller's arguments are used. Later calls to InitInstance
                        // return this same object and their arguments are ignored.
                        Instance = new GameInfoData(clientAppId, appSignatureKey, osVersion, deviceModel);
                    }
                }
            }
            return Instance;
        }

        /// <summary>
        /// 초기화 시 사용하는 생성자입니다.
        /// </summary>
        private GameInfoData(string clientAppId, string appSignatureKey, string osVersion, string deviceModel)
        {
        }
        ~GameInfoData()
        {

        }

        /// <summary>
        /// 서버에 저장되어 있는 게임정보의 Table List 들을 요청합니다.
        /// <para> GET /game/info/table </para>
        /// </summary>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject FindTableList()
        {
            // Every method builds one RequestArgument and passes it to the shared ServerNetWork
            // instance, which sends the request.
            string url = URLS.GAMEINFO_TABLE_GET;
            DateTime dt = DateTime.UtcNow;
            // Request time is the local clock time followed by the literal GMT and the UTC offset,
            // for example "... 14:05:09 GMT+09:00". UtcNow then ToLocalTime gives the same result
            // as Now.
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url
            };
            // Blocking call. On the Unity main thread the frame stalls until the server answers.
            BackendReturnObject bro = ServerNetWork.GetInstance().GET(arg);
            return bro;
        }

        /// <summary>
        /// 게임정보 테이블의 목록을 요청합니다.
        /// <para> GET /game/info/list/{table_name} </para>
        /// </summary>
        /// <param name="table_name">요청하고자 하는 게임 정보 테이블의 이름을 설정합니다.</param>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject FindList(string table_name)
        {
            // An empty firstKey and a zero limit both mean "do not send this query parameter", so
            // this is the plain table list.
            return FindList(table_name, "", 0);
        }
        /// <summary>
        /// 게임정보 테이블의 목록을 요청합니다.
        /// <para> GET /game/info/list/{table_name} </para>
        /// </summary>
        /// <param name="table_name">요청하고자 하는 게임 정보 테이블의 이름을 설정합니다.</param>
        /// <param name="firstKey">요청에 대한 시작 inDate(고유키)를 설정합니다.</param>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject FindList(string table_name, string firstKey)
        {
            return FindList(table_name, firstKey, 0);
        }
        /// <summary>
        /// 게임정보 테이블의 목록을 요청합니다.
        /// <para> GET /game/info/list/{table_name} </para>
        /// </summary>
        /// <param name="table_name">요청하고자 하는 게임 정보 테이블의 이름을 설정합니다.</param>
        /// <param name="limit">가져오고자 하는 row 수를 설정합니다.(MAX : 1000)</param>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject FindList(string table_name, int limit)
        {
            return FindList(table_name, "", limit);
        }
        /// <summary>
        /// 게임정보 테이블의 목록을 요청합니다.
        /// <para> GET /game/info/list/{table_name} </para>
        /// </summary>
        /// <param name="table_name">요청하고자 하는 게임 정보 테이블의 이름을 설정합니다.</param>
        /// <param name="firstKey">요청에 대한 시작 inDate(고유키)를 설정합니다.</param>
        /// <param name="limit">가져오고자 하는 row 수를 설정합니다.(MAX : 1000)</param>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject FindList(string table_name, string firstKey, int limit)
        {
            // The table name is appended to the URL without escaping, so it must already be valid
            // as a URL path segment.
            string url = URLS.GAMEINFO_LIST_GET + table_name;

            // A null firstKey throws NullReferenceException here. Pass an empty string to mean "no
            // start key".
            if (firstKey.Length > 0)
            {
                // The first parameter starts the query with '?', so limit must be joined with '&'
                // after it. For example, key K and limit 50 give ".../table?firstKey=K&limit=50".
                url += "?firstKey=" + firstKey;
                // A limit of zero or below is left out of the URL, and the server's own default
                // row count applies.
                if (limit > 0)
                {
                    url += "&limit=" + limit;
                }
            }
            else if (limit > 0)
            {
                // With no firstKey, limit becomes the first query parameter, for example
                // ".../table?limit=50".
                url += "?limit=" + limit;
            }

            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url
            };
            BackendReturnObject bro = ServerNetWork.GetInstance().GET(arg);
            return bro;
        }

        public BackendReturnObject FindPublicListByGamerIndate(string table_name, string gamerIndate)
        {
            // Unlike the other requests, this one sets no InDate, so whatever RequestArgument
            // leaves as the default is sent.
            string url = URLS.GAMEINFO_PUBLIC_LIST_GET + table_name + "/" + gamerIndate;

            RequestArgument arg = new RequestArgument
            {
                RequestUrl = url
            };
            BackendReturnObject bro = ServerNetWork.GetInstance().GET(arg);
            return bro;
        }

        /// <summary>
        /// 게임정보 테이블 중 정해진 1개 단건의 데이터를 조회합니다..
        /// <para> GET /game/info/one/{table_name}/{inDate} </para>
        /// </summary>
        /// <param name="table_name">요청하고자 하는 게임 정보 테이블의 이름을 설정합니다.</param>
        /// <param name="inDate">조회하고자 하는 게임 정보 데이터의 고유키 입니다.</param>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject FindOne(string table_name, string inDate)
        {
            // The row's own inDate key becomes a path segment. inDate2 below is the request time,
            // which is a separate value.
            string url = URLS.GAMEINFO_ONE_GET + table_name + "/" + inDate;
            DateTime dt = DateTime.UtcNow;
            String inDate2 = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate2,
                RequestUrl = url
            };
            BackendReturnObject bro = ServerNetWork.GetInstance().GET(arg);
            return bro;
        }


        /// <summary>
        /// 게임정보 데이터를 삽입합니다.
        /// <para> POST /game/info/{table_name} </para>
        /// </summary>
        /// <param name="table_name">요청하고자 하는 게임 정보 테이블의 이름을 설정합니다.</param>
        /// <param name="param">삽입하고자 하는 테이블 컬럼(Column)과 값(Value)의 Param 데이터를 설정합니다.</param>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject Insert(string table_name, Param param)
        {
            string url = URLS.GAMEINFO_INSERT + table_name;
            // The Param's column and value pairs are taken as a SortedList, so the key order sent
            // is sorted order, not insertion order.
            SortedList list = param.GetValue();

            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url,
                List = list
            };
            BackendReturnObject bro = ServerNetWork.GetInstance().POST(arg);
            return bro;
        }


        /// <summary>
        /// 게임정보 데이터를 수정합니다.
        /// <para> PUT /game/info/{table_name}/{inDate} </para>
        /// </summary>
        /// <param name="table_name">요청하고자 하는 게임 정보 테이블의 이름을 설정합니다.</param>
        /// <param name="inDate">수정하고자 하는 게임 정보 데이터의 고유키 입니다.</param>
        /// <param name="param">수정하고자 하는 테이블 컬럼(Column)과 값(Value)의 Param 데이터를 설정합니다.</param>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject Update(string table_name, string inDate, Param param)
        {
            // The row key and the changed columns travel separately: the key in the path, the
            // columns in List.
            string url = URLS.GAMEINFO_UPDATE + table_name + "/" + inDate;
            SortedList list = param.GetValue();

            DateTime dt = DateTime.UtcNow;
            String inDate2 = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate2,
                RequestUrl = url,
                List = list
            };
            BackendReturnObject bro = ServerNetWork.GetInstance().PUT(arg);
            return bro;
        }


        /// <summary>
        /// 게임정보 데이터를 삭제합니다.
        /// <para> DELETE /game/info/{table_name}/{inDate} </para>
        /// </summary>
        /// <param name="table_name">요청하고자 하는 게임 정보 테이블의 이름을 설정합니다.</param>
        /// <param name="inDate">삭제하고자 하는 게임 정보 데이터의 고유키 입니다.</param>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject Delete(string table_name, string inDate)
        {
            // Only the table name and the row key identify the row. No body is sent.
            string url = URLS.GAMEINFO_DELETE + table_name + "/" + inDate;
            DateTime dt = DateTime.UtcNow;
            String inDate2 = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate2,
                RequestUrl = url
            };
            BackendReturnObject bro = ServerNetWork.GetInstance().DELETE(arg);
            return bro;
        }


        /// <summary>
        /// 로그의 종류 및 별칭을 기입하여 해당 로그를 제작합니다..
        /// <para> POST /game/info/log/{logType} </para>
        /// </summary>
        /// <param name="logType">로그의 종류</param>
        /// <param name="param">필요한 정보 (String date, String param, String note 등)</param>
        /// <returns>BackendReturnObject</returns>
        public BackendReturnObject InsertLog(string logType, Param param)
        {
            // The log type is a path segment. The Param holds the log's fields.
            string url = URLS.GAMEINFO_INSERT_LOG + logType;
            SortedList list = param.GetValue();

            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url,
                List = list
            };
            BackendReturnObject bro = ServerNetWork.GetInstance().POST(arg);
            return bro;
        }

        /// <summary>
        /// 서버에 저장되어 있는 게임정보의 Table List 들을 요청합니다.
        /// <para> GET /game/info/table </para>
        /// </summary>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>
        public void FindTableList(FinishChecker.isCompleted isfinish)
        {
            string url = URLS.GAMEINFO_TABLE_GET;
            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url
            };

            // The method group is bound to the OFO2 delegate so that BeginInvoke can run GET on a
            // thread-pool thread.
            FinishChecker.OFO2 FindTableList = ServerNetWork.GetInstance().GET;
            // Returns straight away. async_result is not awaited, so the only way to learn the
            // outcome is the callback.
            IAsyncResult async_result = FindTableList.BeginInvoke(arg, ar =>
            {
                // This lambda runs on the worker thread when GET finishes. resultCheck2 ends the
                // call and reports to isfinish.
                BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }

        /// <summary>
        /// 게임정보 테이블의 목록을 요청합니다.
        /// <para> GET /game/info/list/{table_name} </para>
        /// </summary>
        /// <param name="table_name">요청하고자 하는 게임 정보 테이블의 이름을 설정합니다.</param>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>
        public void FindList(string table_name, FinishChecker.isCompleted isfinish)
        {
            // Same defaults as the blocking overload: an empty firstKey and a zero limit add no
            // query parameters.
            FindList(table_name, "", 0, isfinish);
        }
        /// <summary>
        /// 게임정보 테이블의 목록을 요청합니다.
        /// <para> GET /game/info/list/{table_name} </para>
        /// </summary>
        /// <param name="table_name">요청하고자 하는 정보 테이블의 이름을 설정합니다.</param>
        /// <param name="limit">가져오고자 하는 row 수를 설정합니다.(MAX : 1000)</param>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>
        public void FindList(string table_name, int limit, FinishChecker.isCompleted isfinish)
        {
            FindList(table_name, "", limit, isfinish);
        }
        /// <summary>
        /// 게임정보 테이블의 목록을 요청합니다.
        /// <para> GET /game/info/list/{table_name} </para>
        /// </summary>
        /// <param name="table_name">요청하고자 하는 게임 정보 테이블의 이름을 설정합니다.</param>
        /// <param name="firstKey">요청에 대한 시작 inDate(고유키)를 설정합니다.</param>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>
        public void FindList(string table_name, string firstKey, FinishChecker.isCompleted isfinish)
        {
            FindList(table_name, firstKey, 0, isfinish);
        }
        /// <summary>
        /// 게임정보 테이블의 목록을 요청합니다.
        /// <para> GET /game/info/list/{table_name} </para>
        /// </summary>
        /// <param name="table_name">요청하고자 하는 게임 정보 테이블의 이름을 설정합니다.</param>
        /// <param name="firstKey">요청에 대한 시작 inDate(고유키)를 설정합니다.</param>
        /// <param name="limit">가져오고자 하는 row 수를 설정합니다.(MAX : 1000)</param>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>
        public void FindList(string table_name, string firstKey, int limit, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.GAMEINFO_LIST_GET + table_name;

            // The query rules are identical to the blocking FindList. Keep both in step when
            // adding parameters.
            if (firstKey.Length > 0)
            {
                url += "?firstKey=" + firstKey;
                if (limit > 0)
                {
                    url += "&limit=" + limit;
                }
            }
            else if (limit > 0)
            {
                url += "?limit=" + limit;
            }

            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url
            };

            // The local named FindList hides the method name inside this body and holds the GET
            // delegate.
            FinishChecker.OFO2 FindList = ServerNetWork.GetInstance().GET;
            IAsyncResult async_result = FindList.BeginInvoke(arg, ar =>
            {
                BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }

        /// <summary>
        /// 게임정보 테이블의 목록을 요청합니다.
        /// <para> GET /game/info/public/list/{table_name}/{gamerIndate} </para>
        /// </summary>
        /// <param name="table_name">요청하고자 하는 게임 정보 테이블의 이름을 설정합니다.</param>
        /// <param name="gamerIndate">요청하고자 하는 게임 유저의 inDate(고유키)를 설정합니다.</param>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>
        public void FindPublicListByGamerIndate(string table_name, string gamerIndate, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.GAMEINFO_PUBLIC_LIST_GET + table_name + "/" + gamerIndate;

            // As in the blocking form, this request carries no InDate.
            RequestArgument arg = new RequestArgument
            {
                RequestUrl = url
            };

            FinishChecker.OFO2 FindPublicList = ServerNetWork.GetInstance().GET;
            IAsyncResult async_result = FindPublicList.BeginInvoke(arg, ar =>
            {
                BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }


        /// <summary>
        /// 게임정보 테이블 중 정해진 1개 단건의 데이터를 조회합니다..
        /// <para> GET /game/info/one/{table_name}/{inDate} </para>
        /// </summary>
        /// <param name="table_name">요청하고자 하는 게임 정보 테이블의 이름을 설정합니다.</param>
        /// <param name="inDate">조회하고자 하는 게임 정보 데이터의 고유키 입니다.</param>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>
        public void FindOne(string table_name, string inDate, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.GAMEINFO_ONE_GET + table_name + "/" + inDate;
            DateTime dt = DateTime.UtcNow;
            String inDate2 = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate2,
                RequestUrl = url
            };

            FinishChecker.OFO2 FindOne = ServerNetWork.GetInstance().GET;
            IAsyncResult async_result = FindOne.BeginInvoke(arg, ar =>
            {
                BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }

        /// <summary>
        /// 게임정보 데이터를 삽입합니다.
        /// <para> POST /game/info/{table_name} </para>
        /// </summary>
        /// <param name="table_name">요청하고자 하는 게임 정보 테이블의 이름을 설정합니다.</param>
        /// <param name="param">삽입하고자 하는 테이블 컬럼(Column)과 값(Value)의 Param 데이터를 설정합니다.</param>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param> 
        public void Insert(string table_name, Param param, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.GAMEINFO_INSERT + table_name;
            // param is read now on the calling thread. Changing it after this line does not change
            // the list already taken.
            SortedList list = param.GetValue();

            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url,
                List = list
            };

            // The POST runs on a thread-pool thread. Two Inserts started close together may reach
            // the server in either order.
            FinishChecker.OFO2 Insert = ServerNetWork.GetInstance().POST;
            IAsyncResult async_result = Insert.BeginInvoke(arg, ar =>
            {
                BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }

        /// <summary>
        /// 게임정보 데이터를 수정합니다.
        /// <para> PUT /game/info/{table_name}/{inDate} </para>
        /// </summary>
        /// <param name="table_name">요청하고자 하는 게임 정보 테이블의 이름을 설정합니다.</param>
        /// <param name="inDate">수정하고자 하는 게임 정보 데이터의 고유키 입니다.</param>
        /// <param name="param">수정하고자 하는 테이블 컬럼(Column)과 값(Value)의 Param 데이터를 설정합니다.</param>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>        
        public void Update(string table_name, string inDate, Param param, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.GAMEINFO_UPDATE + table_name + "/" + inDate;
            // The columns are taken from param before the background call starts.
            SortedList list = param.GetValue();

            DateTime dt = DateTime.UtcNow;
            String inDate2 = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate2,
                RequestUrl = url,
                List = list
            };

            // The PUT runs on a thread-pool thread. A following Update on the same row can
            // overtake this one.
            FinishChecker.OFO2 Update = ServerNetWork.GetInstance().PUT;
            IAsyncResult async_result = Update.BeginInvoke(arg, ar =>
            {
                BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }


        /// <summary>
        /// 게임정보 데이터를 삭제합니다.
        /// <para> DELETE /game/info/{table_name}/{inDate} </para>
        /// </summary>
        /// <param name="table_name">요청하고자 하는 게임 정보 테이블의 이름을 설정합니다.</param>
        /// <param name="inDate">삭제하고자 하는 게임 정보 데이터의 고유키 입니다.</param>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>        
        public void Delete(string table_name, string inDate, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.GAMEINFO_DELETE + table_name + "/" + inDate;
            DateTime dt = DateTime.UtcNow;
            String inDate2 = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate2,
                RequestUrl = url
            };

            // The DELETE is sent from a worker thread. The result reaches the caller only through
            // isfinish.
            FinishChecker.OFO2 Delete = ServerNetWork.GetInstance().DELETE;
            IAsyncResult async_result = Delete.BeginInvoke(arg, ar =>
            {
                BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }

        /// <summary>
        /// 로그의 종류 및 별칭을 기입하여 해당 로그를 제작합니다..
        /// <para> POST /game/info/log/{logType} </para>
        /// </summary>
        /// <param name="logType">로그의 종류</param>
        /// <param name="param">필요한 정보 (String date, String param, String note 등)</param>
        /// <param name="isfinish">네트워크 통신 완료시 호출되는 callback</param>
        public void InsertLog(string logType, Param param, FinishChecker.isCompleted isfinish)
        {
            string url = URLS.GAMEINFO_INSERT_LOG + logType;
            SortedList list = param.GetValue();

            DateTime dt = DateTime.UtcNow;
            String inDate = dt.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz");
            RequestArgument arg = new RequestArgument
            {
                InDate = inDate,
                RequestUrl = url,
                List = list
            };

            // The log POST runs in the background. Nothing on the caller's side waits for it.
            FinishChecker.OFO2 InsertLog = ServerNetWork.GetInstance().POST;
            IAsyncResult async_result = InsertLog.BeginInvoke(arg, ar =>
            {
                BackEnd.Util.FinishChecker.GetInstance().resultCheck2(ar, isfinish);
            }, null);
        }
    }
}
