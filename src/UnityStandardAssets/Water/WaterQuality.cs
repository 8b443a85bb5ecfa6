/*
 * Quality levels declared from high to low, valued so that Low is zero.
 */
namespace UnityStandardAssets.Water
{
	public enum WaterQuality
	{
		High   = 2,
		Medium = 1,
		Low    = 0
	}
}
