/*
 * Six trigger positions, three in front and three behind; Total equals six.
 */
namespace Lormeren.Car.Ai
{
	public enum TriggerPosition
	{
		NearInFront,
		MiddleInFront,
		FarInFront,

		NearBehind,
		MiddleBehind,
		FarBehind,

		Total,
	}
}
