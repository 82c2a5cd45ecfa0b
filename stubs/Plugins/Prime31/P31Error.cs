// Prime31 のスタンドイン: P31Error (失敗の知らせ)。文字列にすると理由になる
namespace Prime31
{
	public class P31Error
	{
		readonly string m_Message;

		internal P31Error(string message)
		{
			m_Message = message;
		}

		public override string ToString()
		{
			return m_Message;
		}
	}
}
