/*
 * Shapes of a sensor data JSON response. An envelope carries code, count, message and status, plus
 * a results object holding timestamps and data; the data object has one list of readings per
 * sensor key. The JSON names match the strings in MendotaBuoySensors and GalrazoTowerSensors, so
 * one SensorData type serves both the buoy and the tower. Every nested object and list starts
 * initialized, so a key missing from the response leaves an empty object or list instead of null.
 */
using System.Text.Json.Serialization;

namespace FenroTo.DataModels;

/// <summary>
/// The top-level envelope. Results defaults to an empty SensorResults, so Results.Data can be read
/// without a null check when the key is absent.
/// </summary>
public class SensorDataResponse
{
    [JsonPropertyName("code")]
    public int Code { get; set; }

    /// <summary>
    /// NumResults is read as given and is not checked against the lengths of the lists.
    /// </summary>
    [JsonPropertyName("num_results")]
    public int NumResults { get; set; }

    [JsonPropertyName("message")]
    public string Message { get; set; } = string.Empty;

    [JsonPropertyName("results")]
    public SensorResults Results { get; set; } = new();

    /// <summary>
    /// Status is a string, separate from the integer Code.
    /// </summary>
    [JsonPropertyName("status")]
    public string Status { get; set; } = string.Empty;
}

public class SensorResults
{
    [JsonPropertyName("data")]
    public SensorData Data { get; set; } = new();

    /// <summary>
    /// Timestamps are kept as raw strings; nothing here parses them.
    /// </summary>
    [JsonPropertyName("timestamps")]
    public List<string> Timestamps { get; set; } = new();
}

/// <summary>
/// Each property is a list of doubles, so an array element that is null or not numeric makes
/// System.Text.Json throw during deserialization.
/// </summary>
public class SensorData
{
    /// <summary>
    /// air_temp, dewpoint, rel_hum, wind_direction and wind_speed appear in both devices' key
    /// lists; every other key appears in only one.
    /// </summary>
    [JsonPropertyName("air_temp")]
    public List<double> AirTemp { get; set; } = new();

    [JsonPropertyName("chlorophyll_ysi")]
    public List<double> ChlorophyllYsi { get; set; } = new();

    [JsonPropertyName("dewpoint")]
    public List<double> Dewpoint { get; set; } = new();

    [JsonPropertyName("do_raw2")]
    public List<double> DoRaw2 { get; set; } = new();

    [JsonPropertyName("do_sat2")]
    public List<double> DoSat2 { get; set; } = new();

    [JsonPropertyName("fdom")]
    public List<double> Fdom { get; set; } = new();

    /// <summary>
    /// gust and run_wind_speed appear only in MendotaBuoySensors.
    /// </summary>
    [JsonPropertyName("gust")]
    public List<double> Gust { get; set; } = new();

    [JsonPropertyName("limno_battery")]
    public List<double> LimnoBattery { get; set; } = new();

    [JsonPropertyName("par_above_avg")]
    public List<double> ParAboveAvg { get; set; } = new();

    [JsonPropertyName("par_below_avg")]
    public List<double> ParBelowAvg { get; set; } = new();

    [JsonPropertyName("pco2ppm_avg")]
    public List<double> Pco2ppmAvg { get; set; } = new();

    [JsonPropertyName("pco2volt_avg")]
    public List<double> Pco2voltAvg { get; set; } = new();

    [JsonPropertyName("ph")]
    public List<double> Ph { get; set; } = new();

    [JsonPropertyName("phycocyanin_ysi")]
    public List<double> PhycocyaninYsi { get; set; } = new();

    [JsonPropertyName("rel_hum")]
    public List<double> RelHum { get; set; } = new();

    [JsonPropertyName("run_wind_speed")]
    public List<double> RunWindSpeed { get; set; } = new();

    [JsonPropertyName("spcond")]
    public List<double> Spcond { get; set; } = new();

    [JsonPropertyName("turbidity")]
    public List<double> Turbidity { get; set; } = new();

    /// <summary>
    /// water_temp_1 through water_temp_23 map one to one onto WaterTemp1 through WaterTemp23 here
    /// and in MendotaBuoySensors.
    /// </summary>
    [JsonPropertyName("water_temp_1")]
    public List<double> WaterTemp1 { get; set; } = new();

    [JsonPropertyName("water_temp_2")]
    public List<double> WaterTemp2 { get; set; } = new();

    [JsonPropertyName("water_temp_3")]
    public List<double> WaterTemp3 { get; set; } = new();

    [JsonPropertyName("water_temp_4")]
    public List<double> WaterTemp4 { get; set; } = new();

    [JsonPropertyName("water_temp_5")]
    public List<double> WaterTemp5 { get; set; } = new();

    [JsonPropertyName("water_temp_6")]
    public List<double> WaterTemp6 { get; set; } = new();

    [JsonPropertyName("water_temp_7")]
    public List<double> WaterTemp7 { get; set; } = new();

    [JsonPropertyName("water_temp_8")]
    public List<double> WaterTemp8 { get; set; } = new();

    [JsonPropertyName("water_temp_9")]
    public List<double> WaterTemp9 { get; set; } = new();

    [JsonPropertyName("water_temp_10")]
    public List<double> WaterTemp10 { get; set; } = new();

    [JsonPropertyName("water_temp_11")]
    public List<double> WaterTemp11 { get; set; } = new();

    [JsonPropertyName("water_temp_12")]
    public List<double> WaterTemp12 { get; set; } = new();

    [JsonPropertyName("water_temp_13")]
    public List<double> WaterTemp13 { get; set; } = new();

    [JsonPropertyName("water_temp_14")]
    public List<double> WaterTemp14 { get; set; } = new();

    [JsonPropertyName("water_temp_15")]
    public List<double> WaterTemp15 { get; set; } = new();

    [JsonPropertyName("water_temp_16")]
    public List<double> WaterTemp16 { get; set; } = new();

    [JsonPropertyName("water_temp_17")]
    public List<double> WaterTemp17 { get; set; } = new();

    [JsonPropertyName("water_temp_18")]
    public List<double> WaterTemp18 { get; set; } = new();

    [JsonPropertyName("water_temp_19")]
    public List<double> WaterTemp19 { get; set; } = new();

    [JsonPropertyName("water_temp_20")]
    public List<double> WaterTemp20 { get; set; } = new();

    [JsonPropertyName("water_temp_21")]
    public List<double> WaterTemp21 { get; set; } = new();

    [JsonPropertyName("water_temp_22")]
    public List<double> WaterTemp22 { get; set; } = new();

    [JsonPropertyName("water_temp_23")]
    public List<double> WaterTemp23 { get; set; } = new();

    [JsonPropertyName("wind_direction")]
    public List<double> WindDirection { get; set; } = new();

    [JsonPropertyName("wind_speed")]
    public List<double> WindSpeed { get; set; } = new();

    /// <summary>
    /// accum_precip, pressure, altimeter and solar_flux appear only in GalrazoTowerSensors.
    /// </summary>
    [JsonPropertyName("accum_precip")]
    public List<double> AccumPrecip { get; set; } = new();

    [JsonPropertyName("pressure")]
    public List<double> Pressure { get; set; } = new();

    [JsonPropertyName("altimeter")]
    public List<double> Altimeter { get; set; } = new();

    [JsonPropertyName("solar_flux")]
    public List<double> SolarFlux { get; set; } = new();
}
