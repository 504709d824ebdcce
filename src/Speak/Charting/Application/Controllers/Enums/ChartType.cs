/*
 * Lists chart kinds in standard, trend and map families, each with a drawing style.
 */
namespace Sitecore.Speak.Charting.Application.Controllers.Enums
{
  public enum ChartType
  {
    StandardGraphColumn,
    StandardGraphBar,
    StandardGraphLine,
    StandardGraphArea,
    StandardGraphPie,
    StandardGraphDounat,
    TrendGraphLine,
    TrendGraphArea,
    MapGraphMap,
  }
}
