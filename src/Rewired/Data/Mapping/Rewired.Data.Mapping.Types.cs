using Rewired.Platforms;

namespace Rewired.Data.Mapping
{
	/// <summary>
	/// A hat read as four directions (Up, Right, Down, Left) or eight (Up, UpRight, Right, ...).
	/// </summary>
	internal enum HatType
	{
		FourWay,
		EightWay
	}

	/// <summary>
	/// Which of a hat's two axes a map axis reads: Horizontal is positive to the right, Vertical
	/// positive up.
	/// </summary>
	internal enum AxisDirection
	{
		Horizontal,
		Vertical
	}

	/// <summary>
	/// How a joystick's elements become a controller's axes and buttons.
	/// </summary>
	internal class HardwareJoystickMap
	{
		internal class Platform_RawOrDirectInput
		{
			public Axis_Base[] axes;

			public Button_Base[] buttons;

			internal enum SourceType
			{
				Axis,
				Button,
				Hat,
				Custom
			}

			internal class Axis_Base
			{
				public SourceType sourceType;

				public DirectInputAxis sourceAxis;

				public int sourceButton;

				public int sourceHat;

				public AxisDirection sourceHatAxis;

				public bool invert;

				public CustomCalculationSourceData customSource;
			}

			/// <summary>
			/// A button taken from an axis is pressed past half way on the side sourceAxisNegative
			/// names; one taken from a hat is pressed in direction sourceHatDirection of hatType.
			/// </summary>
			internal class Button_Base
			{
				public SourceType sourceType;

				public int sourceButton;

				public DirectInputAxis sourceAxis;

				public bool sourceAxisNegative;

				public int sourceHat;

				public int sourceHatDirection;

				public HatType hatType;

				public CustomCalculationSourceData customSource;
			}

			/// <summary>
			/// A value calculated from several elements: an axis is the sum of these axes, clamped,
			/// and a button is pressed while any of these buttons is.
			/// </summary>
			internal class CustomCalculationSourceData
			{
				public DirectInputAxis[] axes;

				public int[] buttons;
			}
		}
	}
}
