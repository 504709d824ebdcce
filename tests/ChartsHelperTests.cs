/*
 * Builds chart data from flat rows by calling the helper's steps in order. Series names become
 * series types, axes are created, each axis gets a dataset filled from the rows, and the distinct
 * dates become the category list. The first test checks that asking for value per visit gives
 * three series with fixed colours and axis sides, and the second checks that an unknown series
 * name is rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Speak.Charting.Application.Controllers;
using Sitecore.Speak.Charting.Application.Controllers.ChartData;
using Sitecore.Speak.Charting.Application.Controllers.Enums;
using Xunit;

namespace Charting.Tests
{
  public class ChartsHelperTests
  {
    [Fact]
    public void RowsBecomeChartData_ValuePerVisitGivesThreeColouredSeriesAndOneCategoryPerDate()
    {
      var rows = new List<SourceDataItem>
      {
        new SourceDataItem { Date = "03-16-2026", FacetId = "Direct", Value = "120", Visits = "40", ValuePerVisit = "3" },
        new SourceDataItem { Date = "03-16-2026", FacetId = "Search", Value = "90", Visits = "45", ValuePerVisit = "2" },
        new SourceDataItem { Date = "03-17-2026", FacetId = "Direct", Value = "150", Visits = "30", ValuePerVisit = "5" }
      };

      // The single ValuePerVisit name expands to Value, Visits and ValuePerVisit, as the first
      // assertion shows.
      var series = ChartsHelper.InitializeChartSeries(new List<string> { "ValuePerVisit" });
      var chartData = new ChartData();
      // The axis list is assigned before the dataset step, which takes chartData and fills those
      // axes.
      chartData.Axis = ChartsHelper.InitializeChartAxis(chartData, SeriesType.ValuePerVisit);
      ChartsHelper.InizializeChartAxisDatasets(series, chartData, rows);
      chartData.Categories = new List<ChartCategory>
      {
        ChartsHelper.InitializeChartCategories(ChartsHelper.GetSeriesCategories(rows, CategoryType.Date))
      };

      Assert.Equal(new List<SeriesType> { SeriesType.Value, SeriesType.Visits, SeriesType.ValuePerVisit }, series);
      Assert.Equal(new[] { "76ABD6", "D5C676", "FF8E4C" }, chartData.Axis.Select(axis => axis.Color));
      // The first two axes sit on the left ("1") and value per visit on the right ("0").
      Assert.Equal(new[] { "1", "1", "0" }, chartData.Axis.Select(axis => axis.Axisonleft));
      Assert.Equal(new[] { "Value", "Visits", "Value Per Visits" }, chartData.Axis.Select(axis => axis.Dataset.Single().SeriesName));
      // Each series takes one point per row in row order, not grouped by date, so three rows give
      // three points although only two dates occur.
      Assert.Equal(new[] { "120", "90", "150" }, chartData.Axis[0].Dataset[0].Data.Select(point => point.Value));
      Assert.Equal(new[] { "40", "45", "30" }, chartData.Axis[1].Dataset[0].Data.Select(point => point.Value));
      Assert.Equal(new[] { "3", "2", "5" }, chartData.Axis[2].Dataset[0].Data.Select(point => point.Value));
      // Categories are the distinct dates in first-seen order: three rows across two dates give
      // two labels.
      Assert.Equal(new[] { "03-16-2026", "03-17-2026" }, chartData.Categories.Single().Category.Select(label => label.Label));
    }

    [Fact]
    public void UnknownSeriesNameThrows()
    {
      // Only known series names parse, and any other name throws rather than being skipped.
      Assert.Throws<ArgumentException>(() => ChartsHelper.InitializeChartSeries(new List<string> { "PageViews" }));
    }
  }
}
