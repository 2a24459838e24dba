/*
 * Choice between metric and imperial units for displayed values.
 */
namespace FenroTo.Constants;

public enum UnitSystem
{
    Metric,
    Imperial
}
