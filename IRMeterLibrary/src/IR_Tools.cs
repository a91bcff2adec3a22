namespace IRMeterLibrary
{
    /// <summary>
    /// Temperature unit helpers. The unit is given as 0 Celsius, 1 Fahrenheit, 2 Kelvin, the order
    /// of IRImageView.TempType.
    /// </summary>
    public class IR_Tools
    {
        public static float ConvertTemp(float celsius, int tempType)
        {
            switch (tempType)
            {
                case 1:
                    return celsius * 9 / 5 + 32;
                case 2:
                    return celsius + 273.15f;
                default:
                    return celsius;
            }
        }

        public static string TempUnit(int tempType)
        {
            switch (tempType)
            {
                case 1:
                    return "°F";
                case 2:
                    return "K";
                default:
                    return "°C";
            }
        }

        /// <summary>
        /// A Celsius temperature shown in the given unit with one decimal, e.g. 25 and 1 give "77.0°F".
        /// </summary>
        public static string TempToString(float temp, int tempType)
        {
            return ConvertTemp(temp, tempType).ToString("0.0") + TempUnit(tempType);
        }
    }
}
