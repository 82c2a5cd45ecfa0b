/*
 * Loads the settlement text table as a string array read from each row's txt field.
 */
using NetLib;

namespace Net
{
	internal class SD_SettlementText : SD_TextArrayBase
	{
		//コンストラクタ
		public SD_SettlementText() : base( "settlement_text", "txt" ) {}
	}
}
