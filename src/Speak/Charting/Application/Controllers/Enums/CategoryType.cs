/*
 * Chooses which SourceDataItem field GetSeriesCategories takes distinct categories from.
 */
namespace Sitecore.Speak.Charting.Application.Controllers.Enums
{
  public enum CategoryType
  {
    Date,
    FacetId,
  }
}
