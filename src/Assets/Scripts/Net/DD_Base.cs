/*
 * Base for downloaded data sections. A subclass passes its section's response key to the
 * constructor and overrides Decode to read that section. The base Decode always returns false, and
 * Encode does nothing.
 */
using System.Collections.Generic;
using NetLib;

namespace Net
{
    // 共通ダウンロードデータのベースクラス
    internal class DD_Base
    {
        // ロードが完了したかどうか
        protected bool _isLoaded = false;

        // DLデータ名
        private string _dataName;

        public DD_Base(string dataName)
        {
            _dataName = dataName;
        }

        public string DataName { get { return _dataName; } }
        public bool isLoaded { get { return _isLoaded; } }


        public virtual bool Decode(Dictionary<string, object> data)
        {
            return false;
        }
        public virtual void Encode()
        {
            return;
        }
    }
}
