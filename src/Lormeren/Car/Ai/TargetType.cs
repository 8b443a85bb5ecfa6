/*
 * Two target kinds; Total comes last and equals their count, two.
 */
namespace Lormeren.Car.Ai
{
	public enum TargetType
	{
		FullTorqueOverAllWheels,
		TopSpeed,

		Total
	}
}
