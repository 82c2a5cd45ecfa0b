/*
 * Loads the user policy table as a string array read from each row's txt field.
 */
using NetLib;

namespace Net
{
	internal class SD_UserPolicy : SD_TextArrayBase
	{
		//コンストラクタ
		public SD_UserPolicy() : base( "user_policy", "txt" ) {}
	}
}
