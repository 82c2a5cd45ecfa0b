//----------------------------------------------------------------------
/// エフェクトの種類。EffectManager.effectAssets の添え字 (0 から、この順に並べる)
//----------------------------------------------------------------------
public enum EFFECT_ASSET_TYPE {
	/// <summary>
	/// Member values are also array indexes, so inserting or removing a member moves every later
	/// effect onto a different array element.
	/// </summary>
	explosion01b,
	explosion07,
	explosion07_small,
	flareCombo,
	flash02,
	flashRingFlame01,
	hitEffect,
	mediumBang,
	muzzleLauncherBang,
	shockWave,
	shockWave_continue,
	smallBang,
}
