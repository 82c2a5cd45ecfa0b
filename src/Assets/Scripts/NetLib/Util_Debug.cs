/*
 * Estimated server time: the local clock plus the offset taken from the last API reply.
 */
using System;
using UnityEngine;

namespace NetLib
{
	internal partial class Util
	{
		public static DateTime NowTime
		{
			get{
				return DateTime.Now + LocalServerTimeDiff;
			}
		}
	}


}   // namespace
