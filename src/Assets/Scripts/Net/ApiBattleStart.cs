/*
 * Starts a battle for a quest number and, on success, stores the decoded user data and battle info
 * tables in DBManager.
 */
namespace Net {
	using NetLib;

	class ApiBattleStart : NetLib.ReqBase {

		public ApiBattleStart() : base() {
			_url = NetEnv.ApiEndPoint + "btlst";
		}

		/// <summary>
		/// クエストナンバー
		/// </summary>
		public int RequestQuestNo {
			set {
				_postParam["qno"] = value;
			}
		}

		protected override void CallBeforeUpdate() {
			// Posts quest 0 when RequestQuestNo was never set, so qno is always present in the
			// request.
			if (!_postParam.ContainsKey("qno")) {
				_postParam["qno"] = 0;
			}
		}

		protected override void CallAfterUpdate() {
			Debug.Log("api=btlst success." + _currentUid);

			// DD_UserData
			DD_UserData userData = new DD_UserData();
			if( userData.Decode( _data )){
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}

			// DD_UserBattleInfo
			DD_UserBattleInfo userBattleInfo = new DD_UserBattleInfo();
			if( userBattleInfo.Decode( _data )){
				DBManager.Instance.SetDD(DBManager.DDDef.UserBattleInfo, userBattleInfo);
			}
		}
	}
}
