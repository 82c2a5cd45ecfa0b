namespace NetLib
{
	internal class Define
	{
		//-----------------------------------------------------------------
		/// サーバーの詳細コード (det)。0 は成功
		//-----------------------------------------------------------------
		public enum ResponseCode
		{
			OK = 0,
			ERROR_ILLEGAL_NAME = 2001,
			ERROR_FACEBOOK_ID_EMPTY = 2101,
		}
	}
}
