using System.Drawing;

namespace itext_4._2._0
{
    /// <summary>
    /// What the next report is written with: where it goes, the units, the font, the report fields
    /// and the logo. The settings (units) and Savepath survive clear() and clearComplete().
    /// </summary>
    internal static class Templates
    {
        public static string Savepath = "";
        /// <summary>
        /// "m" or "ft".
        /// </summary>
        public static string LengthUnit = "m";
        /// <summary>
        /// "°C", "°F" or "K".
        /// </summary>
        public static string TempUnit = "°C";
        /// <summary>
        /// The unit written after the temperatures of a report: TempUnit, or "°C" when TempUnit is none
        /// of the three, since GetTemp then leaves the values in Celsius.
        /// </summary>
        public static string PdfTempUnit = "°C";
        /// <summary>
        /// 2 is a single-image report, any other value a report project.
        /// </summary>
        public static int type = 0;
        public static string fontName = "Arial";
        public static string ProjectName = "";
        public static string MeasurementDate = "";
        public static string ReportDate = "";
        public static string Model = "";
        public static string SerialNum = "";
        public static string Manufacturer = "";
        public static string CusName = "";
        public static string CusAddress = "";
        public static string CusCity = "";
        public static string MeasureName = "";
        public static string MeasureAddress = "";
        public static string MeasureCity = "";
        public static string CompanyName = "";
        public static string CompanyAddress = "";
        public static string CompanyCity = "";
        public static string CompanyTel = "";
        public static string CompanyEMial = "";
        public static Image Logo = null;

        /// <summary>
        /// Clears what a report project sets: type, title, font and logo.
        /// </summary>
        public static void clear()
        {
            type = 0;
            fontName = "Arial";
            ProjectName = "";
            Logo = null;
        }

        /// <summary>
        /// Clears every report field, the project's and the single-image report's.
        /// </summary>
        public static void clearComplete()
        {
            clear();
            MeasurementDate = ReportDate = Model = SerialNum = Manufacturer = "";
            CusName = CusAddress = CusCity = "";
            MeasureName = MeasureAddress = MeasureCity = "";
            CompanyName = CompanyAddress = CompanyCity = CompanyTel = CompanyEMial = "";
        }

        /// <summary>
        /// A Celsius temperature in TempUnit.
        /// </summary>
        public static float GetTemp(float celsius)
        {
            switch (TempUnit)
            {
                case "°F":
                    return celsius * 9 / 5 + 32;
                case "K":
                    return celsius + 273.15f;
                default:
                    return celsius;
            }
        }

        /// <summary>
        /// A temperature in fromUnit ("°C", "°F" or "K") in TempUnit.
        /// </summary>
        public static float GetTemp(float value, string fromUnit)
        {
            return GetTemp(ToCelsius(value, fromUnit));
        }

        /// <summary>
        /// A temperature in unit ("°C", "°F" or "K") in Celsius, the unit of the IR libraries.
        /// </summary>
        public static float ToCelsius(float value, string unit)
        {
            switch (unit)
            {
                case "°F":
                    return (value - 32) * 5 / 9;
                case "K":
                    return value - 273.15f;
                default:
                    return value;
            }
        }

        /// <summary>
        /// A length in metres in LengthUnit.
        /// </summary>
        public static float GetLength(float metres)
        {
            return LengthUnit == "ft" ? metres / 0.3048f : metres;
        }

        /// <summary>
        /// A length in fromUnit ("m" or "ft") in LengthUnit.
        /// </summary>
        public static float GetLength(float value, string fromUnit)
        {
            return GetLength(ToMetres(value, fromUnit));
        }

        /// <summary>
        /// A length in unit ("m" or "ft") in metres, the unit of the IR libraries.
        /// </summary>
        public static float ToMetres(float value, string unit)
        {
            return unit == "ft" ? value * 0.3048f : value;
        }
    }
}
