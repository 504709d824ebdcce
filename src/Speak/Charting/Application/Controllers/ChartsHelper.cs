/*
 * Turns a flat list of SourceDataItem rows into chart pieces. Categories are the distinct dates or
 * facet ids, the axis and series lists are picked from a SeriesType, and each series gets one
 * dataset holding a value per source row and a colour from SeriesColors. ValuePerVisit expands to
 * Value, Visits and ValuePerVisit, so that series is built with three axes and three datasets.
 * InizializeChartAxisDatasets looks up each facet's axis in chartData.Axis, so an axis for every
 * facet must already be there, for example from InitializeChartAxis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Speak.Charting.Application.Controllers.ChartData;
using Sitecore.Speak.Charting.Application.Controllers.Enums;

namespace Sitecore.Speak.Charting.Application.Controllers
{
  public static class ChartsHelper
  {
    public static ChartAxis GetCurrentAxis(List<ChartAxis> chartAxis, SeriesType currentFacet)
    {
      // Returns null when no axis in the list has this series type.
      return chartAxis.Where(axis => axis.SeriesType.Equals(currentFacet)).FirstOrDefault<ChartAxis>();
    }

    public static string GetCurrentAxisName(SeriesType currentFacet)
    {
      switch (currentFacet)
      {
        case SeriesType.Value:
          return "Value";
        case SeriesType.Visits:
          return "Visits";
        case SeriesType.ValuePerVisit:
          return "Value Per Visits";
        default:
          return string.Empty;
      }
    }

    public static List<string> GetSeriesCategories(List<SourceDataItem> sourceChartData, CategoryType categoryType)
    {
      List<string> result = new List<string>();
      // An empty source list, or a CategoryType other than Date or FacetId, yields an empty list,
      // not null.
      if (sourceChartData.Any<SourceDataItem>())
      {
        switch (categoryType)
        {
          case CategoryType.Date:
            // Duplicates collapse, so rows dated d1, d1, d2 give two categories.
            result = sourceChartData.Select<SourceDataItem, string>(d => d.Date).Distinct<string>().ToList<string>();
            break;
          case CategoryType.FacetId:
            result = sourceChartData.Select<SourceDataItem, string>(d => d.FacetId).Distinct<string>().ToList<string>();
            break;
        }
      }
      return result;
    }

    public static string GetSourceDataItemFacetValue(SourceDataItem sourceDataItem, SeriesType currentFacet)
    {
      switch (currentFacet)
      {
        case SeriesType.Value:
          return sourceDataItem.Value;
        case SeriesType.Visits:
          return sourceDataItem.Visits;
        case SeriesType.ValuePerVisit:
          return sourceDataItem.ValuePerVisit;
        default:
          return string.Empty;
      }
    }

    public static List<ChartAxis> InitializeChartAxis(ChartData.ChartData chartData, SeriesType seriesType)
    {
      switch (seriesType)
      {
        case SeriesType.Value:
          return new List<ChartAxis>()
          {
            new ChartAxis(SeriesType.Value, true)
          };
        case SeriesType.Visits:
          return new List<ChartAxis>()
          {
            new ChartAxis(SeriesType.Visits, true)
          };
        // This is the only case that builds more than one axis; the third one passes false where
        // the others pass true.
        case SeriesType.ValuePerVisit:
          return new List<ChartAxis>()
          {
            new ChartAxis(SeriesType.Value, true),
            new ChartAxis(SeriesType.Visits, true),
            new ChartAxis(SeriesType.ValuePerVisit, false)
          };
        default:
          // Any other value gives null rather than an empty list.
          return null;
      }
    }

    public static ChartCategory InitializeChartCategories(List<string> seriesCategories)
    {
      ChartCategory chartCategory = new ChartCategory()
      {
        Category = new List<ChartLabel>()
      };
      foreach (string str in seriesCategories)
      {
        ChartLabel chartLabel = new ChartLabel()
        {
          Label = str
        };
        chartCategory.Category.Add(chartLabel);
      }
      return chartCategory;
    }

    public static List<SeriesType> InitializeChartSeries(List<string> series)
    {
      // Only the first entry that parses to Value, Visits or ValuePerVisit decides the result,
      // because each case returns at once. Enum.Parse throws on a name that is not defined, and an
      // empty list falls through to null.
      foreach (string str in series)
      {
        switch ((SeriesType) Enum.Parse(typeof (SeriesType), str))
        {
          case SeriesType.Value:
            return new List<SeriesType>()
            {
              SeriesType.Value
            };
          case SeriesType.Visits:
            return new List<SeriesType>()
            {
              SeriesType.Visits
            };
          case SeriesType.ValuePerVisit:
            return new List<SeriesType>()
            {
              SeriesType.Value,
              SeriesType.Visits,
              SeriesType.ValuePerVisit
            };
        }
      }
      return null;
    }

    public static void InizializeChartAxisDatasets(List<SeriesType> seriesValueFacets, ChartData.ChartData chartData, List<SourceDataItem> deserializedChartData)
    {
      // Counts facets so each series takes the next table entry: the first gets index 0, the
      // second index 1, and so on.
      int num = 0;
      foreach (SeriesType currentFacet in seriesValueFacets)
      {
        // Throws if no axis matches the facet, because currentAxis is used without a null check.
        ChartAxis currentAxis = GetCurrentAxis(chartData.Axis, currentFacet);
        // Replaces any dataset already on the axis, so each axis ends up with exactly one series.
        currentAxis.Dataset = new List<ChartSeriesData>();
        ChartSeriesData chartSeriesData = new ChartSeriesData()
        {
          SeriesName = GetCurrentAxisName(currentFacet),
          Color = SeriesColors.GetColorAtIndex(num++)
        };
        // The axis takes the same colour as its series.
        currentAxis.Color = chartSeriesData.Color;
        currentAxis.Dataset.Add(chartSeriesData);
        SeriesType currentFacet1 = currentFacet;
        chartSeriesData.Data = new List<ChartDataItem>();
        // Adds one data item per source row, in row order, so every series has as many points as
        // there are rows.
        foreach (SourceDataItem sourceDataItem in deserializedChartData)
        {
          ChartDataItem chartDataItem = new ChartDataItem()
          {
            Value = GetSourceDataItemFacetValue(sourceDataItem, currentFacet1)
          };
          chartSeriesData.Data.Add(chartDataItem);
        }
      }
    }
  }
}
