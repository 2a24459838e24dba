/*
 * String keys for the buoy's sensor fields, each equal to a JSON property name on SensorData, so a
 * key names the list that holds its readings. Weather keys come first, then water quality and
 * light keys, then the numbered water temperature keys.
 */
namespace FenroTo.Constants;

public static class MendotaBuoySensors
{
    /// <summary>
    /// These five keys are the same strings the tower uses, so both devices fill the same
    /// SensorData lists for air and wind readings.
    /// </summary>
    public const string AirTemperature = "air_temp";
    public const string RelativeHumidity = "rel_hum";
    public const string DewPoint = "dewpoint";
    public const string WindSpeed = "wind_speed";
    public const string WindDirection = "wind_direction";
    public const string WindGust = "gust";
    /// <summary>
    /// Distinct from WindSpeed: its value is run_wind_speed, which SensorData reads into
    /// RunWindSpeed.
    /// </summary>
    public const string AverageWindSpeed = "run_wind_speed";
    public const string DissolvedOxygen = "do_raw2";
    public const string DissolvedOxygenSaturation = "do_sat2";
    public const string Chlorophyll = "chlorophyll_ysi";
    public const string Phycocyanin = "phycocyanin_ysi";
    public const string DissolvedCO2 = "pco2ppm_avg";
    public const string PCO2RawVoltage = "pco2volt_avg";
    public const string SpecificConductivity = "spcond";
    public const string PH = "ph";
    public const string Turbidity = "turbidity";
    public const string FDOM = "fdom";
    public const string LimnoBattery = "limno_battery";
    public const string ParAbove = "par_above_avg";
    public const string ParBelow = "par_below_avg";
    /// <summary>
    /// Twenty-three numbered keys, water_temp_1 through water_temp_23, each matching the SensorData
    /// property with the same number.
    /// </summary>
    public const string WaterTemp1 = "water_temp_1";
    public const string WaterTemp2 = "water_temp_2";
    public const string WaterTemp3 = "water_temp_3";
    public const string WaterTemp4 = "water_temp_4";
    public const string WaterTemp5 = "water_temp_5";
    public const string WaterTemp6 = "water_temp_6";
    public const string WaterTemp7 = "water_temp_7";
    public const string WaterTemp8 = "water_temp_8";
    public const string WaterTemp9 = "water_temp_9";
    public const string WaterTemp10 = "water_temp_10";
    public const string WaterTemp11 = "water_temp_11";
    public const string WaterTemp12 = "water_temp_12";
    public const string WaterTemp13 = "water_temp_13";
    public const string WaterTemp14 = "water_temp_14";
    public const string WaterTemp15 = "water_temp_15";
    public const string WaterTemp16 = "water_temp_16";
    public const string WaterTemp17 = "water_temp_17";
    public const string WaterTemp18 = "water_temp_18";
    public const string WaterTemp19 = "water_temp_19";
    public const string WaterTemp20 = "water_temp_20";
    public const string WaterTemp21 = "water_temp_21";
    public const string WaterTemp22 = "water_temp_22";
    public const string WaterTemp23 = "water_temp_23";
}
