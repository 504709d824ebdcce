/*
 * Runs the journey data generator through its JSON output. One helper calls GetJourneyData,
 * deserializes the string and returns the inner data object, and another pulls out the items of
 * the first dataset. The tests cover month labels across a year and how navigation actions shift
 * the start date. They also check how a missing action snaps it to the start of the period, Monday
 * week starts over eleven years, item counts per unit, the past-data flag and unknown durations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using Sitecore.Speak.Charting.Application.Controllers;
using Xunit;

namespace Charting.Tests
{
  public class JourneyDataTests
  {
    private static Dictionary<string, object> Journey(string startDate, string duration, string unit, string journeyAction = null)
    {
      // Null fills the arguments these tests never vary.
      var json = new ChartController().GetJourneyData(startDate, duration, null, unit, null, journeyAction);
      return (Dictionary<string, object>)((Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(json))["data"];
    }

    private static object[] Items(Dictionary<string, object> data)
    {
      // Only the first dataset is read, and each of its items carries a category label.
      return (object[])((Dictionary<string, object>)((object[])data["dataset"])[0])["data"];
    }

    [Fact]
    public void YearByMonthRunsJanuaryToDecember()
    {
      var data = Journey("03-15-2026", "Year", "Month");

      Assert.Equal("2026", data["header"]);
      Assert.Equal(new[] { "Jan 2026", "Feb 2026", "Mar 2026", "Apr 2026", "May 2026", "Jun 2026", "Jul 2026", "Aug 2026", "Sep 2026", "Oct 2026", "Nov 2026", "Dec 2026" },
        Items(data).Select(item => ((Dictionary<string, object>)item)["category"]));
    }

    /// <summary>
    /// An action moves the start by one duration or one unit: back a year, forward a month, back
    /// seven days or forward an hour. With no action, the start snaps to the beginning of the
    /// period: the year, the quarter holding the month (May gives the first of April), the month,
    /// or the Monday of the week, which can fall in the previous year.
    /// </summary>
    [Theory]
    [InlineData("03-15-2026", "Year", "Month", "prevDuration", "03-15-2025 0:00")]
    [InlineData("03-15-2026", "Month", "Day", "nextDuration", "04-15-2026 0:00")]
    [InlineData("03-15-2026", "Month", "Week", "prevUnit", "03-08-2026 0:00")]
    [InlineData("03-15-2026", "Day", "Hour", "nextUnit", "03-15-2026 1:00")]
    [InlineData("03-15-2026", "Year", "Month", null, "01-01-2026 0:00")]
    [InlineData("05-20-2026", "Quarter", "Month", null, "04-01-2026 0:00")]
    [InlineData("03-15-2026", "Month", "Day", null, "03-01-2026 0:00")]
    [InlineData("01-06-2021", "Week", "Day", null, "01-04-2021 0:00")]
    [InlineData("03-15-2026", "Week", "Day", null, "03-09-2026 0:00")]
    [InlineData("01-01-2021", "Week", "Day", null, "12-28-2020 0:00")]
    public void JourneyActionsMoveOrAlignTheStartDate(string startDate, string duration, string unit, string journeyAction, string expectedStart)
    {
      Assert.Equal(expectedStart, Journey(startDate, duration, unit, journeyAction)["startDate"]);
    }

    [Fact]
    public void WeekStartIsTheMondayOfTheWeekThatHoldsTheDate()
    {
      // Eleven years of days covers every weekday across year ends and leap years.
      for (var date = new DateTime(2020, 1, 1); date.Year < 2031; date = date.AddDays(1))
      {
        var start = ChartController.GetWeekStartDate(date);
        // The date string is the failure message, so a failing case names its day.
        Assert.True(start.DayOfWeek == DayOfWeek.Monday && start <= date && date < start.AddDays(7), date.ToString("d"));
      }
    }

    [Fact]
    public void ItemCountsAndPagingBounds()
    {
      // A leap-year February gives 29 day items but only 4 week items.
      Assert.Equal(29, Items(Journey("02-10-2024", "Month", "Day")).Length);
      Assert.Equal(4, Items(Journey("02-10-2024", "Month", "Week")).Length);
      // The flag is false for a year view starting in the earlier year and true one year later, so
      // that year is where past data runs out.
      Assert.Equal(false, Journey("01-01-2010", "Year", "Month")["hasMorePastData"]);
      Assert.Equal(true, Journey("01-01-2011", "Year", "Month")["hasMorePastData"]);

      // An unknown duration gives an empty header and no items rather than an exception.
      var unknown = Journey("03-15-2026", "Decade", "Month");
      Assert.Equal("", unknown["header"]);
      Assert.Empty(Items(unknown));
    }
  }
}
