/*
 * Loads the help text table as a plain string array taken from each row's txt field, with textDef
 * giving the start offset of each group of strings.
 */
using NetLib;

namespace Net
{
	internal class SD_HelpText : SD_TextArrayBase
	{
		public enum textDef
		{
			HelpListTitleStart		= 0,
			HelpTitleStart			= 4,
			HelpTextStart			= 26,
			HelpButtonTitleStart	= 48,
			HelpButtonTextStart		= 52,
		}

		//コンストラクタ
		public SD_HelpText() : base( "help_text", "txt" ) {}
	}
}
