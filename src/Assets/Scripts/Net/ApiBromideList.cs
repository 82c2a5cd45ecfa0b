/*
 * Fetches card data with no parameters and, on success, stores the decoded user data and user card
 * tables in DBManager, each only when its decode succeeds.
 */
namespace Net {
	using NetLib;

	class ApiBromideList : NetLib.ReqBase {

		public ApiBromideList() : base() {
			_url = NetEnv.ApiEndPoint + "brlst";
		}

		protected override void CallAfterUpdate() {
			Debug.Log("api=brlst success." + _currentUid);
			
			// DD_UserData
			DD_UserData userData = new DD_UserData();
			if( userData.Decode( _data )){
				DBManager.Instance.SetDD(DBManager.DDDef.UserData, userData);
			}

			// DD_UserCard
			DD_UserCard userCard = new DD_UserCard();
			if( userCard.Decode( _data )){
				DBManager.Instance.SetDD(DBManager.DDDef.UserCard, userCard);
			}
		}
	}
}
