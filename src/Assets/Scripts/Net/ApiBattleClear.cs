/*
 * Reports a cleared battle. The setters put score, stage, bomb use, supporting characters and
 * other values into the post parameters, and CallBeforeUpdate adds a checksum over some of them.
 * The response updates the user and battle tables in DBManager and fills ReturnData with bonus
 * percentages and the money gained.
 */
namespace Net {
	using System.Collections.Generic;
	using NetLib;

	class ApiBattleClear : NetLib.ReqBase {

		public class ReturnData{
			public float powerUpBonus;	// PowerUpBonus(%)
			public float mileageBonus;	// マイレージチケットのボーナス(%)
			public float bomHalfBonus;	// ボクシー半分使用のボーナス(%)
			public float bomMaxBonus;	// ボクシー最大チャージを使用のボーナス(%)
			public float charaBonus;	// キャラクター所持数のボーナス(%)
			public float bonusSum;		// ボーナス合計(%)
			public int addMoney;		// ゲーム内のコインを増加量

			public void DebugPrint(){
				Debug.Log("bonus=" + powerUpBonus + " " + mileageBonus + " " + bomHalfBonus + " " + bomMaxBonus + " " + charaBonus + " sum=" + bonusSum);
				Debug.Log("addMoney=" + addMoney);
			}
		}
		/// <summary>
		/// Filled by CallAfterUpdate; fields keep their defaults when the response lacks the
		/// matching keys.
		/// </summary>
		ReturnData _returnData = new ReturnData();

		public ApiBattleClear() : base() {
			_url = NetEnv.ApiEndPoint + "btlcl";
			// Both bomb counts start at 0, so they are always posted and always included in the
			// checksum.
			RequestUseBomHalf = 0;
			RequestUseBomMax = 0;
		}

		public ReturnData returnData {
			get {
				return _returnData;
			}
		}

		/// <summary>
		/// クリアスコア
		/// </summary>
		public int RequestScore {
			set {
				_postParam["score"] = value;
			}
		}

		/// <summary>
		/// クリアステージ
		/// </summary>
		public int RequestClearStage {
			set {
				_postParam["clearstg"] = value;
			}
		}

		/// <summary>
		/// 使用したボクシーの本数（半分）
		/// </summary>
		public int RequestUseBomHalf {
			set {
				_postParam["usebom_h"] = value;
			}
		}

		/// <summary>
		/// 使用したボクシーの本数（最大）
		/// </summary>
		public int RequestUseBomMax {
			set {
				_postParam["usebom_m"] = value;
			}
		}

		/// <summary>
		/// 応援してくれたキャラクタのリスト
		/// </summary>
		public List<int> RequestOptionChara {
			// The list object itself is stored; the checksum counts only its entries.
			set {
				_postParam["op_list"] = value;
			}
		}

		/// <summary>
		/// 最大ダイイングコンボ数
		/// </summary>
		public int RequestDyingComboMax {
			set {
				_postParam["dcom_max"] = value;
			}
		}

		public int RequestBN {
			set {
				_postParam["chk_bn"] = value;
			}
		}

		// 直前にチェックデータを計算しておく
		protected override void CallBeforeUpdate() {
			// Sums score, stage, both bomb counts and the number of supporting characters;
			// dcom_max and chk_bn are not included. Example: score 1000, stage 3, bomb counts 1
			// and 0, and two characters give 1006. The int casts rely on the int setters having
			// stored these values.
			int checkSum = 0;
			if (_postParam.ContainsKey("score")) {
				checkSum += (int)_postParam["score"];
			}
			if (_postParam.ContainsKey("clearstg")) {
				checkSum += (int)_postParam["clearstg"];
			}
			if (_postParam.ContainsKey("usebom_h")) {
				checkSum += (int)_postParam["usebom_h"];
			}
			if (_postParam.ContainsKey("usebom_m")) {
				checkSum += (int)_postParam["usebom_m"];
			}
			if (_postParam.ContainsKey("op_list")) {
				var op_list = (List<int>)_postParam["op_list"];
				checkSum += op_list.Count;
			}
			_postParam["chk_dt1"] = checkSum;
		}

		protected override void CallAfterUpdate() {
			Debug.Log("api=btlcl success." + _currentUid);
			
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

			// ret_addbonus
			if (_data.ContainsKey("ret_addbonus")) {
				var addbonus = (Dictionary<string, object>)_data["ret_addbonus"];
				// Server values are divided by 100, so 1500 becomes 15. Each key must hold a boxed
				// long, because unboxing requires that exact type.
				_returnData.powerUpBonus = (long)addbonus["powup"] / 100f;
				_returnData.bomHalfBonus = (long)addbonus["bom_h"] / 100f;
				_returnData.bomMaxBonus = (long)addbonus["bom_m"] / 100f;
				_returnData.charaBonus = (long)addbonus["chara"] / 100f;
				_returnData.mileageBonus = (long)addbonus["mileage"] / 100f;
				// The total is recomputed here from the five parts instead of being read from the
				// response.
				_returnData.bonusSum = 
					_returnData.powerUpBonus +
						_returnData.bomHalfBonus +
						_returnData.bomMaxBonus +
						_returnData.charaBonus +
						_returnData.mileageBonus;
			}

			// ret_addmoney
			if (_data.ContainsKey("ret_addmoney")) {
				// Unboxed as long first, because unboxing a boxed long directly to int throws; the
				// value is then narrowed to int.
				_returnData.addMoney = (int)(long)_data["ret_addmoney"];
			}
		}
	}
}
