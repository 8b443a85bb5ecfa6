/*
 * Internal enums that choose which wheels are driven and which speed unit is used.
 */
namespace Lormeren.Car
{
	internal enum CarDriveType
	{
		FrontWheelDrive,
		RearWheelDrive,
		FourWheelDrive
	}

	internal enum SpeedType
	{
		Mph,
		Kph
	}
}
