/*
 * Chooses the data template for each item in a list: a Sensor of Weather type gets
 * WeatherTemplate, any other Sensor gets WaterQualityTemplate, and non-Sensor items get
 * WeatherTemplate.
 */
namespace FenroTo.TemplateSelectors
{
    public class SensorTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// If either template is left unset, OnSelectTemplate returns null for the items that would
        /// get it.
        /// </summary>
        public DataTemplate? WeatherTemplate { get; set; }
        public DataTemplate? WaterQualityTemplate { get; set; }

        protected override DataTemplate? OnSelectTemplate(object item, BindableObject container)
        {
            if (item is ViewModel.Sensor s)
            {
                return s.Type == ViewModel.SensorType.Weather ? WeatherTemplate : WaterQualityTemplate;
            }
            // Default to weather template if type is unknown
            return WeatherTemplate;
        }
    }
}
