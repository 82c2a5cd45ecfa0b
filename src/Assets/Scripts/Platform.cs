//----------------------------------------------------------------------
/// 動作機種 (MainSystem.GetCurrentPlatform が SystemInfo.operatingSystem から決める)
//----------------------------------------------------------------------
public enum Platform {
	/// <summary>
	/// Underlying values follow declaration order, starting at 0.
	/// </summary>
	Windows,
	iPhone,
	Mac,
	Android,
}
