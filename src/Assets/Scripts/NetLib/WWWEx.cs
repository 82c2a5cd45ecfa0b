/*
 * Wraps one Unity WWW POST in a throwaway GameObject: Factory creates the object, RequestAsync
 * sends the JSON body, and Update polls each frame until the transfer finishes or the timeout runs
 * out. Either way the delegate is called once with a ResponseCode and the object moves to Done;
 * destroying the GameObject is left to the caller. CheckError turns the WWW error text into a
 * ResponseCode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using NetLib;

namespace NetLib
{
	public class WWWExObject : MonoBehaviour
	{
		public delegate void DelegateRequest(NetLib.Enum.ResponseCode response, WWWExObject wwwObj, object userData);

		protected WWW 	_www;
		protected object		_reqUserData;
		private DelegateRequest	_delegateRequest;
		private enum State {
			None,
			Request,
			Done,
		}
		private State _state;
		private float _timeOut;
				
		public static WWWExObject Factory()
		{
			// _wwwReqCount counts requests in flight, not objects ever made, so names can repeat:
			// with 3 in flight the next object is "WWWReq00000003".
			GameObject obj = new UnityEngine.GameObject( "WWWReq" + _wwwReqCount.ToString("D8"));
			UnityEngine.Object.DontDestroyOnLoad(obj);

			return obj.AddComponent<WWWExObject>();
		}
		
		public void RequestAsync(string url, Dictionary<string,object> postData , DelegateRequest delegateRequest, object userData = null, float timeOut = 20f)
		{
			// Each object sends only once; a second call, even after Done, is ignored without
			// calling the delegate.
			if (_state != State.None) {
				// There is already a running Request.
				return;
			}
			
			Dictionary<string, string> paramList = new Dictionary<string, string>();
			paramList["Content-Type"] = "application/json; charset=utf-8";
			
			string param = Util.JsonTextEncode( postData );

			byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes( param );

			// Giving WWW a body makes it a POST; the body is the JSON of postData in UTF-8.
			_www = new UnityEngine.WWW(url, bodyRaw, paramList);

			_timeOut = timeOut;

			_delegateRequest = delegateRequest;
			_reqUserData = userData;

			_wwwReqCount++;
			_state = State.Request;
		}

		public string GetResponseText()
		{
			return _www.text;
		}

		public Dictionary<string, string> GetResponseHeader()
		{
			return _www.responseHeaders;
		}

		// MonoBehaviour interface.
		private static int _wwwReqCount = 0;

		private void Update()
		{
			if (_state != State.Request) {
				return;
			}

			if (_www.isDone)
			{
				if (_delegateRequest != null) {
					_delegateRequest(CheckError(), this, _reqUserData );
				}
				EndRequest();
			}
			else{
				// The timeout counts down in scaled frame time, so a time scale of zero halts it;
				// 10 seconds at 60 fps expire after about 600 frames.
				_timeOut -= Time.deltaTime;

				if( _timeOut < 0.0f ){

					if (_delegateRequest != null) {
						_delegateRequest(NetLib.Enum.ResponseCode.RequestTimeout , this, _reqUserData );
					}

					EndRequest();
				}
			}
		}

		/// <summary>
		/// Drops the delegate and user data and moves to Done, so Update stops polling this object.
		/// </summary>
		private void EndRequest()
		{
			_wwwReqCount--;
			_delegateRequest = null;
			_reqUserData = null;
			_state = State.Done;
		}


		// private functions.
		private NetLib.Enum.ResponseCode CheckError()
		{
			NetLib.Enum.ResponseCode retCode = NetLib.Enum.ResponseCode.Success;
			if( _www.error == null ){
				retCode = NetLib.Enum.ResponseCode.Success;
			}
			else
			{
				// Checks run in order and the first match wins, so a message holding both "404"
				// and "500" maps to NotFound, and any "SSL" text maps to NotFound before status
				// digits are looked at.
				if( _www.error.IndexOf("SSL") != -1 ) retCode = NetLib.Enum.ResponseCode.NotFound ;
				else if( _www.error.IndexOf("404") != -1 ) retCode = NetLib.Enum.ResponseCode.NotFound ;
				else if( _www.error.IndexOf("400") != -1 ) retCode = NetLib.Enum.ResponseCode.BadRequest ;
				else if( _www.error.IndexOf("401") != -1 ) retCode = NetLib.Enum.ResponseCode.Unauthorized ;
				else if( _www.error.IndexOf("403") != -1 ) retCode = NetLib.Enum.ResponseCode.Forbidden ;
				else if( _www.error.IndexOf("408") != -1 ) retCode = NetLib.Enum.ResponseCode.RequestTimeout ;
				else if( _www.error.IndexOf("500") != -1 ) retCode = NetLib.Enum.ResponseCode.InternalServerError ;
				else if( _www.error.IndexOf("503") != -1 ) retCode = NetLib.Enum.ResponseCode.ServiceUnavailable ;
				else if( _www.error.IndexOf("201") != -1 ) retCode = NetLib.Enum.ResponseCode.Created ;
				else if( _www.error.IndexOf("202") != -1 ) retCode = NetLib.Enum.ResponseCode.Accepted ;
				else if( _www.error.IndexOf("203") != -1 ) retCode = NetLib.Enum.ResponseCode.NonAuthoritativeInformation ;
				else if( _www.error.IndexOf("204") != -1 ) retCode = NetLib.Enum.ResponseCode.NoContent ;
				else if( _www.error.IndexOf("205") != -1 ) retCode = NetLib.Enum.ResponseCode.ResetContent ;
				else if( _www.error.IndexOf("206") != -1 ) retCode = NetLib.Enum.ResponseCode.PartialContent ;
				else if( _www.error.IndexOf("300") != -1 ) retCode = NetLib.Enum.ResponseCode.MultipleChoices ;
				else if( _www.error.IndexOf("301") != -1 ) retCode = NetLib.Enum.ResponseCode.MovedPermanently ;
				else if( _www.error.IndexOf("302") != -1 ) retCode = NetLib.Enum.ResponseCode.Found ;
				else if( _www.error.IndexOf("303") != -1 ) retCode = NetLib.Enum.ResponseCode.SeeOther ;
				else if( _www.error.IndexOf("304") != -1 ) retCode = NetLib.Enum.ResponseCode.NotModified ;
				else if( _www.error.IndexOf("305") != -1 ) retCode = NetLib.Enum.ResponseCode.UseProxy ;
				else if( _www.error.IndexOf("307") != -1 ) retCode = NetLib.Enum.ResponseCode.TemporaryRedirect ;
				else{
					retCode = NetLib.Enum.ResponseCode.Unknown;

					foreach( string key in _www.responseHeaders.Keys )
					{
						// Headers are scanned for " 503 " with spaces, as in a status line, to
						// catch a 503 that the error text did not show.
						if( _www.responseHeaders[key].IndexOf(" 503 ") != -1 )
						{
							Debug.Log("WwwGodObject.CheckError: 503 error. _www.responseHeaders[" +key+ "]:" + _www.responseHeaders[key] );
							retCode = NetLib.Enum.ResponseCode.ServiceUnavailable;
							break;
						}
					}
					if( retCode == NetLib.Enum.ResponseCode.Unknown )
					{
						// These Android Java network exceptions, such as an unknown host, are
						// counted as NotFound.
						if(	_www.error.IndexOf("java.net.UnknownHostException") != -1 ||
							_www.error.IndexOf("java.net.ConnectException") != -1 ||
							_www.error.IndexOf("java.net.SocketException") != -1 ||
							_www.error.IndexOf("java.io.EOFException") != -1
						)
						{
							retCode = NetLib.Enum.ResponseCode.NotFound;
						}
						
						Debug.Log( _www.error );
					}
				}
				string log =
					string.Format("WWWReq CheckError: WWW error.\n- URL = [{0}]\n- Message = [{1}]\n- Enum.ResponseCode = [{2}]",
								  _www.url, _www.error, retCode);
				Debug.LogWarning( log );
			}
			return retCode;
		}
	}
}
