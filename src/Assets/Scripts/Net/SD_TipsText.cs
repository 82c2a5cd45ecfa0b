/*
 * Loads tips as a text array of interleaved pairs. Even entries hold the woman variant and odd
 * entries the man variant, so tip 3 reads entries 6 and 7.
 */
using NetLib;

namespace Net
{
	internal class SD_TipsText : SD_TextArrayBase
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
		public SD_TipsText() : base( "tips_text", "txt" ) {}
		
		//Getter/Setter
		public int GetTipsNum()
		{
			// Integer division drops an unpaired last entry, so 9 texts give 4 tips.
			return Length / 2;
		}
		//女性の場合のテキストを指定したインデックスで取得
		public string GetWomanText( int indexNo )
		{
			//女性のインデックスは２倍
			return GetText( indexNo * 2 );
			
		}
		//男性の場合のテキストを指定したインデックスで取得
		public string GetManText( int indexNo )
		{
			// An index past the pairs reaches GetText's range check and gives null.
			return GetText( indexNo * 2 + 1 );
		}
	}
}
