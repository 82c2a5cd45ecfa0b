/*
 * Loads the sp_com_trans_and table as a string array read from each row's txt field.
 */
using NetLib;

namespace Net
{
	internal class SD_SpComTrans : SD_TextArrayBase
	{
		//コンストラクタ
		public SD_SpComTrans() : base( "sp_com_trans_and", "txt" ) {}
	}
}
