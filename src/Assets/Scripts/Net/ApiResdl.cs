/*
 * Requests the resource list from the resdl endpoint and turns the response into ReturnDataURL
 * entries, each pairing a URL with the file name taken from its path. CallAfterUpdate, the ReqBase
 * override, reads the decoded response in _data. The optional ret_list.urls strings fill
 * returnData, and the user section, when present, replaces the cached DD_UserData in DBManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using NetLib;
using Net;

namespace Net
{
    internal class ApiResdl : ReqBase
    {
        ApiResdl.ReturnData _returnData = new ApiResdl.ReturnData();

        public ApiResdl()
            : base()
        {
            _url = NetEnv.ApiEndPoint + "resdl";
        }

        public ApiResdl.ReturnData returnData { get { return _returnData; } }

        protected override void CallAfterUpdate()
        {
            Debug.Log("api=resdk success." + _currentUid);
            // ret_list is optional; without it, urls keeps its earlier value, which is null on a
            // fresh instance.
            if (_data.ContainsKey("ret_list"))
            {
                Dictionary<string, object> d = (Dictionary<string, object>)_data["ret_list"];
                List < object > list = (List<object>)d["urls"];
                // The array gets one ReturnDataURL per string, in server order, and an empty urls
                // list yields a zero-length array rather than null.
                _returnData.urls = new ApiResdl.ReturnDataURL[list.Count];
                for (int i = 0; i < _returnData.urls.Length; i++)
                {
                    _returnData.urls[i] = new ReturnDataURL((string)list[i]); 
                }

            }
            DD_UserData dd_Usr = new DD_UserData();
            // Decode returns false when the response has no dd_usr section, and in that case the
            // cached user data is left as it was.
            if (dd_Usr.Decode(_data))
            {
                DBManager.Instance.SetDD(DBManager.DDDef.UserData, dd_Usr);
            }
        }

        // --------------------------------
        // 戻りのデータ
        // --------------------------------
        // リソースURL
        public class ReturnDataURL
        {
            public string url;
            public string fileName;

            public ReturnDataURL(string _url)
            {
                if (_url == null) { return; }
                url = _url;
                // The query is cut off before the last path segment is taken: a/b/card.png?v=3
                // gives a/b/card.png and then card.png. A trailing slash gives an empty name, and
                // a null argument leaves both fields null.
                string[] urlAndQuery = url.Split('?');
                string[] pathParts = urlAndQuery[0].Split('/');
                fileName = pathParts[pathParts.Length - 1];
            }

            public void DebugPrint()
            {
                Debug.Log("url=" + url + "  name=" + fileName);
            }
        }

        // レスポンスデータ
        public class ReturnData
        {
            public ApiResdl.ReturnDataURL[] urls;

            public ReturnData()
            {
            }

            public void DebugPrint()
            {
                if (urls == null) { return; }
                for (int i = 0; i < urls.Length; i++)
                {
                    urls[i].DebugPrint();
                }
            }
        }
    }
}
