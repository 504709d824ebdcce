/*
 * Selects which SourceDataItem measure a series or axis shows: Value, Visits or ValuePerVisit.
 */
namespace Sitecore.Speak.Charting.Application.Controllers.Enums
{
  public enum SeriesType
  {
    Value,
    Visits,
    ValuePerVisit
  }
}
