/*
 * Holds a map from master-data name to version number. The map is filled by decoding JSON, either
 * passed in or loaded through Cryptosystem under a fixed data name. Each top-level JSON key is a
 * master name whose object carries its version under "var", and GetVer returns 0 for any name not
 * loaded.
 */
using System;
using System.Collections.Generic;
using NetLib;
using NetLib.Enum;

namespace Net {
	/// <summary>
	/// SD_Verマスタのハンドルクラス
	/// </summary>
	class SD_Ver : SD_Base {
		// マスタデータ
		private Dictionary<string, int> _dictSDList = new Dictionary<string, int>();    //!< キー：SDマスタ名、値：バージョン番号
		
		// コンストラクタ
		public SD_Ver() : base("sdver") {
		}

        public bool Load() {
            string data_name = "s_v";
            string jsonString = String.Empty;
            if(!Cryptosystem.LoadData(data_name, ref jsonString)) {
                // Returns false only when loading fails; a failed decode still returns true.
                return false;
            }
            Decode(jsonString);

            return true;
        }

        public override bool Save(string json) {
            string data_name = "s_v";
            if(!Cryptosystem.SaveData(data_name, json)) {
                return false;
            }
            return true;
        }

		// JSON文字列を解析
		public override void Decode(string jsonString) {
			Dictionary<string, object> dic = Util.JsonTextDecode(jsonString);
			if (dic == null) {
				UnityEngine.Debug.Log("SD_SD_Ver JsonTextDecode() failed.");
				return;
			}

			foreach (KeyValuePair<string, object> item in dic) {
				// Each value must be an object holding "var" as an integer. It is unboxed as long,
				// then cast to int, and a repeated key overwrites the earlier entry.
				Dictionary<string, object> decodeItem = (Dictionary<string, object>)item.Value;

				// マスタデータを設定する
                _dictSDList[item.Key] = (int)(long)decodeItem["var"];
			}

            // Set only after a non-null parse.
            _isLoaded = true;
		}

        /// <summary>
        /// An unknown name gives 0 rather than throwing.
        /// </summary>
        public int GetVer(string sdName) {
            if(!_dictSDList.ContainsKey(sdName)) {
                return 0;
            }
            return _dictSDList[sdName];
        }
	}


    //=========================================================================
    // SD_VersionUpAddressマスタのハンドルクラス
    //=========================================================================

    class SD_VersionUpAddress : SD_TextArrayBase {
        /// <summary>
        /// Passes a name and a field key to SD_TextArrayBase and adds nothing else.
        /// </summary>
        public SD_VersionUpAddress() : base("verup_address", "url") {
        }
    }
}
