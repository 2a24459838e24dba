/*
 * Defines the buoy's sensor catalogue for the shared mapper base class: a configuration per sensor
 * key, a function per key that reads that sensor's value from a data record, and a conversion step
 * per key. String keys such as "air_temp" or "water_temp_5" tie these three pieces together, so
 * one sensor needs matching keys in all of them to be described, read and converted. Temperature
 * and speed readings go through the injected unit converter. Every other reading keeps the value
 * and unit passed in.
 */
using System.Globalization;
using FenroTo.Services.Interfaces;
using FenroTo.Constants;
using FenroTo.DataModels;
using FenroTo.ViewModel;
using Microsoft.Extensions.Logging;

namespace FenroTo.Services
{
    /// <summary>
    /// Data mapper specifically for buoy sensor data
    /// </summary>
    public class BuoySensorDataMapper : BaseSensorDataMapper
    {
        /// <summary>
        /// Hands the converter and logger to the base class, which holds the _unitConverter and the
        /// config and accessor collections that the overrides below fill.
        /// </summary>
        public BuoySensorDataMapper(IUnitConverter unitConverter, ILogger<BuoySensorDataMapper> logger) 
            : base(unitConverter, logger)
        {
        }

        /// <summary>
        /// Fills _sensorConfigs with a display label, unit, sensor type and a low and a high number
        /// per key, for example -40 and 50 for air temperature.
        /// </summary>
        protected override void InitializeSensorConfigs()
        {
            // Weather sensors
            _sensorConfigs.Add("air_temp", new SensorConfig("Air Temperature", "°C", SensorType.Weather, -40, 50));
            _sensorConfigs.Add("rel_hum", new SensorConfig("Relative Humidity", "%", SensorType.Weather, 0, 100));
            
            // Wind sensors
            _sensorConfigs.Add("wind_speed", new SensorConfig("Wind Speed", "m/s", SensorType.Wind, 0, 60));
            // Wind direction is not handled in ApplyUnitConversion, so it always stays in degrees.
            _sensorConfigs.Add("wind_direction", new SensorConfig("Wind Direction", "°", SensorType.Wind, 0, 360));
            _sensorConfigs.Add("gust", new SensorConfig("Wind Gust", "m/s", SensorType.Wind, 0, 80));
            _sensorConfigs.Add("dewpoint", new SensorConfig("Dew Point", "°C", SensorType.Weather, -20, 40));
            _sensorConfigs.Add("run_wind_speed", new SensorConfig("Avg Wind Speed", "m/s", SensorType.Weather, 0, 60));
            _sensorConfigs.Add("par_above_avg", new SensorConfig("PAR (Above Water)", "μmol/m²/s", SensorType.Weather, 0, 2500));

            // Water quality sensors (0-5m)
            _sensorConfigs.Add("ph", new SensorConfig("pH", "pH", SensorType.WaterQuality, 0, 14));
            _sensorConfigs.Add("turbidity", new SensorConfig("Turbidity", "NTU", SensorType.WaterQuality, 0, 1000));
            _sensorConfigs.Add("do_sat2", new SensorConfig("Dissolved Oxygen", "%", SensorType.WaterQuality, 0, 200));
            _sensorConfigs.Add("chlorophyll_ysi", new SensorConfig("Chlorophyll", "μg/L", SensorType.WaterQuality, 0, 100));
            _sensorConfigs.Add("phycocyanin_ysi", new SensorConfig("Phycocyanin", "RFU", SensorType.WaterQuality, 0, 100));
            _sensorConfigs.Add("spcond", new SensorConfig("Specific Conductivity", "μS/cm", SensorType.WaterQuality, 0, 2000));
            _sensorConfigs.Add("pco2ppm_avg", new SensorConfig("Dissolved CO₂", "ppm", SensorType.WaterQuality, 0, 2000));
            _sensorConfigs.Add("pco2volt_avg", new SensorConfig("PCO₂ Voltage", "mV", SensorType.WaterQuality, 0, 5000));
            _sensorConfigs.Add("fdom", new SensorConfig("FDOM", "RFU", SensorType.WaterQuality, 0, 300));
            _sensorConfigs.Add("par_below_avg", new SensorConfig("PAR (Below Water)", "μmol/m²/s", SensorType.WaterQuality, 0, 2000));
            _sensorConfigs.Add("limno_battery", new SensorConfig("Battery Voltage", "V", SensorType.WaterQuality, 0, 15));

            // Water temperature profile - one sensor per depth
            double[] depths = { 0, 0.5, 1, 1.5, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 };
            // i runs from 1 to 23 and reads depths[i - 1], so water_temp_1 gets depth 0 and
            // water_temp_23 gets depth 20. Adding a depth means growing both the array and this
            // bound, or the index runs past the array.
            for (int i = 1; i <= 23; i++)
            {
                double depth = depths[i - 1];
                // Only the first sensor is labelled "Surface". The others are labelled from their
                // depth, for example i = 2 gives "0.5m" and i = 3 gives "1.0m". The invariant
                // culture keeps a dot as the decimal separator whatever the device locale.
                string baseName = i == 1 ? "Surface" : depth.ToString("0.0", CultureInfo.InvariantCulture) + "m";
                _sensorConfigs.Add(
                    $"water_temp_{i}", 
                    new SensorConfig(baseName, "°C", SensorType.WaterColumnTemperature, -5, 35, depth)
                );
            }
        }

        /// <summary>
        /// Each lambda takes a data record and returns the property for its key, so the base class
        /// can read a sensor by key without naming properties.
        /// </summary>
        protected override void InitializeSensorAccessors()
        {
            // Basic weather sensors
            _sensorAccessors.Add("air_temp", data => data.AirTemp);
            _sensorAccessors.Add("rel_hum", data => data.RelHum);
            _sensorAccessors.Add("wind_speed", data => data.WindSpeed);
            _sensorAccessors.Add("wind_direction", data => data.WindDirection);
            _sensorAccessors.Add("gust", data => data.Gust);
            _sensorAccessors.Add("dewpoint", data => data.Dewpoint);
            _sensorAccessors.Add("run_wind_speed", data => data.RunWindSpeed);
            
            // Water quality sensors
            _sensorAccessors.Add("ph", data => data.Ph);
            _sensorAccessors.Add("turbidity", data => data.Turbidity);
            _sensorAccessors.Add("do_raw2", data => data.DoRaw2);
            _sensorAccessors.Add("do_sat2", data => data.DoSat2);
            _sensorAccessors.Add("chlorophyll_ysi", data => data.ChlorophyllYsi);
            _sensorAccessors.Add("phycocyanin_ysi", data => data.PhycocyaninYsi);
            _sensorAccessors.Add("spcond", data => data.Spcond);
            _sensorAccessors.Add("pco2ppm_avg", data => data.Pco2ppmAvg);
            _sensorAccessors.Add("pco2volt_avg", data => data.Pco2voltAvg);
            _sensorAccessors.Add("fdom", data => data.Fdom);
            _sensorAccessors.Add("par_above_avg", data => data.ParAboveAvg);
            _sensorAccessors.Add("par_below_avg", data => data.ParBelowAvg);
            _sensorAccessors.Add("limno_battery", data => data.LimnoBattery);

            // Water temperature profile - mapping to the appropriate depth properties
            _sensorAccessors.Add("water_temp_1", data => data.WaterTemp1);
            _sensorAccessors.Add("water_temp_2", data => data.WaterTemp2);
            _sensorAccessors.Add("water_temp_3", data => data.WaterTemp3);
            _sensorAccessors.Add("water_temp_4", data => data.WaterTemp4);
            _sensorAccessors.Add("water_temp_5", data => data.WaterTemp5);
            _sensorAccessors.Add("water_temp_6", data => data.WaterTemp6);
            _sensorAccessors.Add("water_temp_7", data => data.WaterTemp7);
            _sensorAccessors.Add("water_temp_8", data => data.WaterTemp8);
            _sensorAccessors.Add("water_temp_9", data => data.WaterTemp9);
            _sensorAccessors.Add("water_temp_10", data => data.WaterTemp10);
            _sensorAccessors.Add("water_temp_11", data => data.WaterTemp11);
            _sensorAccessors.Add("water_temp_12", data => data.WaterTemp12);
            _sensorAccessors.Add("water_temp_13", data => data.WaterTemp13);
            _sensorAccessors.Add("water_temp_14", data => data.WaterTemp14);
            _sensorAccessors.Add("water_temp_15", data => data.WaterTemp15);
            _sensorAccessors.Add("water_temp_16", data => data.WaterTemp16);
            _sensorAccessors.Add("water_temp_17", data => data.WaterTemp17);
            _sensorAccessors.Add("water_temp_18", data => data.WaterTemp18);
            _sensorAccessors.Add("water_temp_19", data => data.WaterTemp19);
            _sensorAccessors.Add("water_temp_20", data => data.WaterTemp20);
            _sensorAccessors.Add("water_temp_21", data => data.WaterTemp21);
            _sensorAccessors.Add("water_temp_22", data => data.WaterTemp22);
            _sensorAccessors.Add("water_temp_23", data => data.WaterTemp23);
        }

        /// <summary>
        /// Picks a conversion from sensorKey alone and returns the value, unit and name to show.
        /// Converted cases replace the incoming unit with the converter's unit.
        /// </summary>
        protected override (double value, string unit, string name) ApplyUnitConversion(
            string sensorKey, double value, string unit, string name, double depth = 0)
        {
            // Apply appropriate conversion based on sensor type
            switch (sensorKey)
            {
                // Both keys hold temperatures, so the value goes through ConvertTemperature and
                // the unit becomes whatever GetTemperatureUnit returns.
                case "air_temp":
                case "dewpoint":
                    return (_unitConverter.ConvertTemperature(value), _unitConverter.GetTemperatureUnit(), name);

                // The three wind speed keys share the speed conversion and unit. Wind direction is
                // not listed here, so it falls through to the default branch.
                case "wind_speed":
                case "gust":
                case "run_wind_speed":
                    return (_unitConverter.ConvertSpeed(value), _unitConverter.GetSpeedUnit(), name);

                // A null sensorKey matches no case and lands here. The null check stops StartsWith
                // from being called on it, so a null key comes back unchanged.
                default:
                    // Handle water temp sensors specially
                    if (sensorKey != null && sensorKey.StartsWith("water_temp_"))
                    {
                        // Format the depth label and convert temperature
                        string formattedName = _unitConverter.FormatDepthLabel(name);
                        // The label built in InitializeSensorConfigs, such as "1.0m", goes through
                        // FormatDepthLabel, so the depth text can follow the converter while the
                        // temperature is converted like air temperature.
                        return (_unitConverter.ConvertTemperature(value), _unitConverter.GetTemperatureUnit(), formattedName);
                    }
                    
                    // No conversion needed for other values
                    return (value, unit, name);
            }
        }
    }
}
