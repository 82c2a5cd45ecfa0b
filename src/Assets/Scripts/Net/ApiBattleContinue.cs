/*
 * Sends a battle continue request with no parameters and, on success, stores the decoded user data
 * and battle info tables in DBManager, keeping any table whose decode fails.
 */
namespace Net {
	using NetLib;

	class ApiBattleContinue : NetLib.ReqBase {

		public ApiBattleContinue() : base() {
			_url = NetEnv.ApiEndPoint + "btlctn";
		}

		protected override void CallAfterUpdate() {
			Debug.Log("api=btlctn success." + _currentUid);
			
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
