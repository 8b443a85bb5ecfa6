/*
 * Two tweak levels: Basic is zero and Complex is one.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum TweakMode34
	{
		Basic   = 0,
		Complex = 1,
	}
}
