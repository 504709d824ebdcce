/*
 * Enumerates chart data kinds; only TrafficOverview is defined.
 */
namespace Sitecore.Speak.Charting.Application.Controllers.Enums
{
  public enum DataType
  {
    TrafficOverview,
  }
}
