/*
 * Serves chart demo data through MVC actions. Two actions echo their query values back as JSON.
 * The file actions build a JSON file name from their arguments, confine it to a fixed virtual
 * folder with MapDataPath, and read it with GetDataFile, which answers 404 when the path is
 * missing or was rejected. GetJourneyData builds a synthetic series: GetDataItemsCount shifts or
 * snaps the date window and picks the item count, and the static date helpers produce the quarter
 * and week labels. The second namespace holds plain property classes for chart axes, series,
 * categories, labels and data items.
 */
using Sitecore.Speak.Charting.Application.Controllers.ChartData;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web.Mvc;

namespace Sitecore.Speak.Charting.Application.Controllers
{

    public class ChartController : Controller
    {
        /// <summary>
        /// Returns the request values unchanged so a client can see how they were bound;
        /// JsonRequestBehavior.AllowGet is needed because MVC's Json result otherwise refuses GET
        /// requests.
        /// </summary>
        public ActionResult TestGenericRequestData(string dataUrl, string sorting, string pageSize, string pageNumber, string resolutionRange, string parameters, string requestParameters)
        {
            return Json(new
            {
                DataUrl = dataUrl,
                Sorting = sorting,
                PageSize = pageSize,
                PageNumber = pageNumber,
                ResolutionRange = resolutionRange,
                Parameters = parameters,
                RequestParameters = requestParameters
            }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Same echo as TestGenericRequestData but for the date-range form of the request; AllowGet
        /// again lets plain GET calls succeed.
        /// </summary>
        public ActionResult TestRequestData(string dataUrl, string dateFrom, string dateTo, string resolution, string resolutionRange, string parameters, string requestParameters)
        {
            return Json(new
                {
                    DataUrl = dataUrl,
                    DateFrom = dateFrom,
                    DateTo = dateTo,
                    Resolution = resolution,
                    ResolutionRange = resolutionRange,
                    Parameters = parameters,
                    RequestParameters = requestParameters
                }, JsonRequestBehavior.AllowGet);
        }

        public FileResult Data(string dataUrl = "", string dateFrom = "", string dateTo = "", string resolution = "", string resolutionRange = "", string parameters = "", string requestParameters = "")
        {
            // The file name is range then lowered resolution, so resolutionRange "Month" with
            // resolution "Day" reads "Month_day.json" under the traffic folder; dateFrom, dateTo,
            // parameters and requestParameters do not affect the result.
            var full = MapDataPath("/sitecore/shell/client/Applications/Demos/SpeakCharting/ChartData/JSON/Traffic", string.Format("{0}_{1}.json", resolutionRange, resolution.ToLower()));
            var json = GetDataFile(full);
            // Adds the same fixed cookie to every response from the file actions.
            Response.Cookies.Add(new System.Web.HttpCookie("TestCookie", "TestCookie Value"));

            // GetBytes writes plain UTF-8 with no byte-order mark; the third argument makes the
            // response a download named data.json.
            return File(new UTF8Encoding().GetBytes(json), "text/json", "data.json");
        }

        public FileResult MapData(string dateFrom = "", string dateTo = "", string resolution = "", string resolutionRange = "", string region = "")
        {
            // Region becomes a subfolder, so region "emea", range "Year", resolution "Month" reads
            // "emea/Year_month.json"; a region containing ".." that leaves the mapping folder is
            // rejected by MapDataPath and ends as a 404.
            var full = MapDataPath("/sitecore/shell/client/Applications/Demos/SpeakCharting/ChartData/JSON/Mapping", String.Format("{0}/{1}_{2}.json", region, resolutionRange, resolution.ToLower()));
            var json = GetDataFile(full);
            Response.Cookies.Add(new System.Web.HttpCookie("TestCookie", "TestCookie Value"));

            return File(new UTF8Encoding().GetBytes(json), "text/json", "data.json");
        }

        public FileResult GetJourneyDataFromFile(string dataUrl, string dateFrom, string dateTo, string resolution, string resolutionRange, string parameters, string requestParameters)
        {
            // The null guard means a missing resolution gives a name such as "Week_.json" rather
            // than throwing on ToLower.
            var full = MapDataPath("/sitecore/shell/client/Applications/Demos/SpeakCharting/ChartData/JSON/Journey", String.Format("{0}_{1}.json", resolutionRange, (resolution ?? "").ToLower()));
            var json = GetDataFile(full);
            Response.Cookies.Add(new System.Web.HttpCookie("TestCookie", "TestCookie Value"));

            // Unlike the other file actions this one labels the content application/json.
            return File(new UTF8Encoding().GetBytes(json), "application/json", "data.json");
        }

        /// <summary>
        /// Produces one page of journey data as a hand-built JSON string; startDate is the anchor,
        /// journeyAction moves it, duration sets the window and unit sets the step between data
        /// points.
        /// </summary>
        public string GetJourneyData(string startDate, string duration, string durationStep, string unit, string unitStep, string journeyAction)
        {
            var now = DateTime.Now;
            var minDataTime = new DateTime(2010, 1, 1);
            // With no start date, the current time is written in the invariant format so the parse
            // below reads it back the same way; an unparseable startDate makes Convert throw.
            if (String.IsNullOrEmpty(startDate))
                startDate = DateTime.Now.ToString(CultureInfo.InvariantCulture);

            var selDate = Convert.ToDateTime(startDate, CultureInfo.InvariantCulture);

            var newStartDate = selDate;
            // Placeholder end of one day; GetDataItemsCount overwrites it for each known duration,
            // so only an unknown duration keeps it.
            var newEndDate = newStartDate.AddDays(1);

            var count = GetDataItemsCount(duration, unit, journeyAction, ref newStartDate, ref newEndDate);

            // The booleans are lowered so they appear as JSON true/false literals: future data
            // exists while the window ends before now, past data while it starts after the first
            // day of the fixed minimum year.
            var hasMoreFutureData = (now.CompareTo(newEndDate) > 0).ToString().ToLower();
            var hasMorePastData = (newStartDate.CompareTo(minDataTime) > 0).ToString().ToLower();

            string headerDuration = "";
            // Header text for the window; for example a Quarter window starting in May gives "Q2"
            // plus the year, and an unknown duration leaves the header empty.
            switch (duration)
            {
                case "Year":
                    headerDuration = newStartDate.Year.ToString();
                    break;
                case "Quarter":
                    headerDuration = "Q" + GetQuarter(newStartDate) + " " + newStartDate.Year.ToString();
                    break;
                case "Month":
                    headerDuration = newStartDate.ToString("MMMM yyyy");
                    break;
                case "Week":
                    headerDuration = GetWeekDescription(newStartDate);
                    break;
                case "Day":
                    headerDuration = newStartDate.ToString("MMMM dd yyyy");
                    break;
            }

            var sbResult = new StringBuilder();
            // The paging fields are fixed values; only startDate, the two flags, the header and
            // the data items vary with the request.
            sbResult.Append(@"{""totalRecordCount"": 2, ""sorting"": [],""pagenumber"": 1,""pagesize"": 1,""messages"": [],""filter"": [], " +
                            @" ""data"": { ""startDate"": """ + newStartDate.ToString("MM-dd-yyyy H:mm") + @""",""hasMoreFutureData"": " + hasMoreFutureData + @",""hasMorePastData"": " + hasMorePastData +
                            @",""header"": """ + headerDuration + @""", ""dataset"": [{""data"": [");
            // Each point gets a random value from 0 to 9, since the upper bound of Next is
            // exclusive, so repeated calls return different values.
            var rnd = new Random();
            for (var i = 0; i < count; i++)
            {
                var category = i.ToString();
                var reqDateStr = String.Empty;
                DateTime date;
                // Each point is the start plus i units; for unit Week and i = 2 the date is start
                // + 14 days, labelled "W" followed by that date's week number and year.
                switch (unit)
                {
                    case "Hour":
                        date = newStartDate.AddHours(i);
                        category = date.ToString("MMM dd yyyy H:mm");
                        reqDateStr = date.ToString("MM-dd-yyyy H:mm");
                        break;
                    case "Day":
                        date = newStartDate.AddDays(i);
                        category = date.ToString("MMM dd yyyy");
                        reqDateStr = date.ToString("MM-dd-yyyy");
                        break;
                    case "Week":
                        date = newStartDate.AddDays(7 * i);
                        category = "W" + GetWeekDescription(date);
                        reqDateStr = date.ToString("MM-dd-yyyy");
                        break;
                    case "Month":
                        date = newStartDate.AddMonths(i);
                        category = date.ToString("MMM yyyy");
                        reqDateStr = date.ToString("MM-dd-yyyy");
                        break;
                    case "Quarter":
                        date = newStartDate.AddMonths(3 * i);
                        category = "Q" + GetQuarter(date) + " " + date.Year;
                        reqDateStr = date.ToString("MM-dd-yyyy");
                        break;
                    default:
                        // An unknown unit keeps every point on the start date with an empty
                        // category.
                        date = newStartDate.AddDays(0);
                        reqDateStr = date.ToString("MM-dd-yyyy");
                        category = string.Empty;
                        break;
                }
                sbResult.Append(@"{ ""id"": """ + category + @""", ""date"": """ + reqDateStr + @""", ""category"": """ + category + @""", ""value"": """ + rnd.Next(0, 10) + @""", ""segmentTooltip"": """ + category + @"<br />----------<br />Forza Roma<br />----------"" }");
                // A comma goes between items but not after the last, keeping the array valid JSON;
                // when count is 0 the array stays empty.
                if (i != (count - 1))
                    sbResult.Append(",");
            }
            // Closes the data array, the dataset object, the dataset array, the data object and
            // the root object, in that order.
            sbResult.Append(@"]}]}}");

            return sbResult.ToString();
        }

        /// <summary>
        /// Week label as "number year" using the current culture's calendar with weeks starting on
        /// Sunday and week 1 holding the first day of the year; this numbering differs from the
        /// Monday, four-day rule used by GetWeekStartDate.
        /// </summary>
        public static string GetWeekDescription(DateTime date)
        {
            var currentInfo = DateTimeFormatInfo.CurrentInfo;
            if (currentInfo != null)
            {
                var cal = currentInfo.Calendar;

                var weekNumberDesc = cal.GetWeekOfYear(date, CalendarWeekRule.FirstDay, DayOfWeek.Sunday).ToString();
                return weekNumberDesc + " " + date.Year;
            }
            return "";
        }

        /// <summary>
        /// Maps months to quarters by integer division: May is (5 - 1) / 3 + 1 = 2, December is 11
        /// / 3 + 1 = 4.
        /// </summary>
        public static int GetQuarter(DateTime date)
        {
            return (date.Month - 1) / 3 + 1;
        }

        public static DateTime GetQuarterStartDate(DateTime date)
        {
            int quarterNumber = GetQuarter(date);
            // The first month of quarter q is 3q - 2, so quarter 2 starts in April; the time of
            // day is dropped.
            var quaterStartDate = new DateTime(date.Year, ((3 * quarterNumber) - 2), 1);
            return quaterStartDate;
        }

        public static DateTime GetMonthStartDate(DateTime date)
        {
            // Returns the first of the month at midnight.
            return new DateTime(date.Year, date.Month, 1);
        }

        public static DateTime GetYearStartDate(DateTime date)
        {
            // Returns the first of January at midnight.
            return new DateTime(date.Year, 1, 1);
        }

        /// <summary>
        /// Finds the start date of the week that contains the given date. The week number uses the
        /// ISO-style rule (first four-day week, weeks starting on Monday), and its base is the
        /// year's first Thursday.
        /// </summary>
        public static DateTime GetWeekStartDate(DateTime date)
        {
            var cal = DateTimeFormatInfo.CurrentInfo.Calendar;
            var weekNum = cal.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            // Early January days in the previous year's last week count from that year's base.
            var year = date.Month == 1 && weekNum > 50 ? date.Year - 1 : date.Year;
            var jan1 = new DateTime(year, 1, 1);
            // The offset is negative when January 1 falls on Friday or Saturday, which places the
            // computed Thursday in the last days of December.
            var daysOffset = DayOfWeek.Thursday - jan1.DayOfWeek;
            var firstThursday = jan1.AddDays(daysOffset);
            var firstWeek = cal.GetWeekOfYear(firstThursday, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
            var weekOffset = weekNum;
            // When that Thursday already counts as week 1, one week is taken off so that week 1
            // maps onto the Thursday itself; otherwise weekNum is used as the offset unchanged.
            if (firstWeek <= 1)
            {
                weekOffset -= 1;
            }
            // Moving three days back from a Thursday lands on the Monday of the same week; for
            // weekNum 1 and firstWeek 1 the result is the first Thursday minus three days.
            var result = firstThursday.AddDays(weekOffset * 7).AddDays(-3);

            return result;
        }

        /// <summary>
        /// Updates the window through the ref arguments in three passes: move or snap the start by
        /// journeyAction, set the end from duration, then choose the item count from the duration
        /// and unit pair.
        /// </summary>
        private static int GetDataItemsCount(string duration, string unit, string journeyAction, ref DateTime newStartDate, ref DateTime newEndDate)
        {
            var count = 0;

            switch (journeyAction)
            {
                // Previous and next duration shift the start by one whole window; for example
                // nextDuration with Month moves a March 1 start to April 1.
                case "prevDuration":
                    switch (duration) {
                        case "Year":
                            newStartDate = newStartDate.AddYears(-1);
                            break;
                        case "Quarter":
                            newStartDate = newStartDate.AddMonths(-3);
                            break;
                        case "Month":
                            newStartDate = newStartDate.AddMonths(-1);
                            break;
                        case "Week":
                            newStartDate = newStartDate.AddDays(-7);
                            break;
                        case "Day":
                            newStartDate = newStartDate.AddDays(-1);
                            break;
                    }
                    break;
                case "nextDuration":
                    switch (duration)
                    {
                        case "Year":
                            newStartDate = newStartDate.AddYears(1);
                            break;
                        case "Quarter":
                            newStartDate = newStartDate.AddMonths(3);
                            break;
                        case "Month":
                            newStartDate = newStartDate.AddMonths(1);
                            break;
                        case "Week":
                            newStartDate = newStartDate.AddDays(7);
                            break;
                        case "Day":
                            newStartDate = newStartDate.AddDays(1);
                            break;
                    }
                    break;
                // Unit moves step by one unit instead; there is no Year case, so a Year unit
                // leaves the start unchanged.
                case "prevUnit":
                    switch (unit)
                    {
                        case "Quarter":
                            newStartDate = newStartDate.AddMonths(-3);
                            break;
                        case "Month":
                            newStartDate = newStartDate.AddMonths(-1);
                            break;
                        case "Week":
                            newStartDate = newStartDate.AddDays(-7);
                            break;
                        case "Day":
                            newStartDate = newStartDate.AddDays(-1);
                            break;
                        case "Hour":
                            newStartDate = newStartDate.AddHours(-1);
                            break;
                    }
                    break;
                case "nextUnit":
                    switch (unit)
                    {
                        case "Quarter":
                            newStartDate = newStartDate.AddMonths(3);
                            break;
                        case "Month":
                            newStartDate = newStartDate.AddMonths(1);
                            break;
                        case "Week":
                            newStartDate = newStartDate.AddDays(7);
                            break;
                        case "Day":
                            newStartDate = newStartDate.AddDays(1);
                            break;
                        case "Hour":
                            newStartDate = newStartDate.AddHours(1);
                            break;
                    }
                    break;
                // Any other action snaps the start to the beginning of its window; duration Day
                // has no case here, so it keeps the time of day that was parsed.
                default:
                    switch (duration)
                    {
                        case "Year":
                            newStartDate = GetYearStartDate(newStartDate);
                            break;
                        case "Quarter":
                            newStartDate = GetQuarterStartDate(newStartDate);
                            break;
                        case "Month":
                            newStartDate = GetMonthStartDate(newStartDate);
                            break;
                        case "Week":
                            newStartDate = GetWeekStartDate(newStartDate);
                            break;
                    }
                    break;
            }

            // The end is the start plus one duration, so a Month window starting April 1 ends May
            // 1; the shifted or snapped start is used, so both journey flags reflect the moved
            // window.
            switch (duration)
            {
                case "Year":
                    newEndDate = newStartDate.AddYears(1);
                    break;
                case "Quarter":
                    newEndDate = newStartDate.AddMonths(3);
                    break;
                case "Month":
                    newEndDate = newStartDate.AddMonths(1);
                    break;
                case "Week":
                    newEndDate = newStartDate.AddDays(7);
                    break;
                case "Day":
                    newEndDate = newStartDate.AddDays(1);
                    break;
            }

            // The counts are fixed per pair regardless of calendar length, for example 365 days in
            // any year and 91 days in any quarter; an unknown duration leaves count at 0.
            switch (duration)
            {
                case "Year":
                    switch (unit)
                    {
                        case "Quarter":
                            count = 4;
                            break;
                        case "Month":
                            count = 12;
                            break;
                        case "Week":
                            count = 52;
                            break;
                        case "Day":
                            count = 365;
                            break;
                        default:
                            count = 4;
                            break;
                    }
                    break;
                case "Quarter":
                    switch (unit)
                    {
                        case "Month":
                            count = 3;
                            break;
                        case "Week":
                            count = 13;
                            break;
                        case "Day":
                            count = 91;
                            break;
                        default:
                            count = 3;
                            break;
                    }
                    break;
                case "Month":
                    switch (unit)
                        {
                        case "Week":
                            // DaysInMonth / 7 is integer division before the cast, so a 31-day
                            // month gives 4 and a 28-day month also gives 4.
                            count = (int)Math.Round((double)(DateTime.DaysInMonth(newStartDate.Year, newStartDate.Month) / 7), MidpointRounding.AwayFromZero);
                            break;
                        case "Day":
                            count = DateTime.DaysInMonth(newStartDate.Year, newStartDate.Month);
                            break;
                        default:
                            count = 5;
                            break;
                    }
                    break;
                case "Week":
                    switch (unit)
                    {
                        case "Day":
                            count = 7;
                            break;
                        case "Hour":
                            count = 168;
                            break;
                        default:
                            count = 5;
                            break;
                    }
                    break;
                // A Day window always yields 24 points, whatever the unit.
                case "Day":
                    switch (unit)
                    {
                        case "Hour":
                            count = 24;
                            break;
                        default:
                            count = 24;
                            break;
                    }
                    break;
            }
            return count;
        }

        public FileResult GetListData(string listType)
        {
            // listType is the whole file name without extension; a value that climbs out of the
            // list folder is rejected by MapDataPath and ends as a 404.
            var full = MapDataPath("/sitecore/shell/client/Applications/Demos/SpeakCharting/UltraData/JSON/List", String.Format("{0}.json", listType));
            var json = GetDataFile(full);
            return File(new UTF8Encoding().GetBytes(json), "text/json", "data.json");
        }

        /// <summary>
        /// Returns the full physical path when relativePath stays inside the folder, otherwise
        /// null.
        /// </summary>
        private string MapDataPath(string baseVirtualFolder, string relativePath)
        {
            var root = Path.GetFullPath(Server.MapPath(baseVirtualFolder));
            // The trailing separator keeps the prefix test from accepting a sibling folder whose
            // name merely begins with the same text.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            // GetFullPath collapses ".." segments before the check, so "../x.json" resolves
            // outside the root and gives null; a rooted relativePath replaces the root in
            // Path.Combine and fails the check too.
            var full = Path.GetFullPath(Path.Combine(root, relativePath));
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? full : null;
        }

        private static string GetDataFile(string fileName)
        {
            // A null name, which MapDataPath gives for an out-of-folder path, makes File.Exists
            // return false, so the request is answered as not found.
            if (!System.IO.File.Exists(fileName))
            {
                // The HttpException carries status 404, so MVC answers with that status instead of
                // a generic server error.
                throw new System.Web.HttpException(404, "No such data file.");
            }

            string jsonString;
            // OpenText reads the file as UTF-8, and the using block closes it even when ReadToEnd
            // throws.
            using (var sr = System.IO.File.OpenText(fileName))
            {
                jsonString = sr.ReadToEnd();
            }
            return jsonString;
        }
    }
}

namespace Sitecore.Speak.Charting.Application.Controllers.ChartData
{
    /// <summary>
    /// One chart axis with its series; the constructor fills the position and title fields, and
    /// Color and Dataset stay null until set.
    /// </summary>
    public class ChartAxis
    {
        public ChartAxis(Speak.Charting.Application.Controllers.Enums.SeriesType seriesType, bool axisOnLeft)
        {
            SeriesType = seriesType;
            // Position is stored as the strings "1" or "0", with the title placed on the matching
            // side.
            Axisonleft = axisOnLeft ? "1" : "0";
            Titlepos = axisOnLeft ? "left" : "right";
            // The title comes from ChartsHelper for the given series type.
            Title = ChartsHelper.GetCurrentAxisName(seriesType);
            // Every new axis starts with a tick width of "5".
            TickWidth = "5";
        }

        public Speak.Charting.Application.Controllers.Enums.SeriesType SeriesType { get; set; }
        public string TickWidth { get; set; }
        public string Axisonleft { get; set; }
        public string Color { get; set; }
        public List<ChartSeriesData> Dataset { get; set; }
        public string Title { get; set; }
        public string Titlepos { get; set; }
    }
    /// <summary>
    /// Holds the ordered labels of one category row.
    /// </summary>
    public class ChartCategory
    {

        public List<ChartLabel> Category { get; set; }
    }
    /// <summary>
    /// Root of a chart payload: the axes with their series, and the category rows.
    /// </summary>
    public class ChartData
    {
        public List<ChartAxis> Axis { get; set; }

        public List<ChartCategory> Categories { get; set; }
    }
    public class ChartDataItem
    {

        /// <summary>
        /// Get & sets the category.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Get & sets the facet
        /// </summary>
        public string Facet { get; set; }

        /// <summary>
        /// Get & sets the value.
        /// </summary>
        public string Value { get; set; }

    }
    /// <summary>
    /// One category label.
    /// </summary>
    public class ChartLabel
    {
        public string Label { get; set; }
    }
    /// <summary>
    /// One named series with its colour and its points.
    /// </summary>
    public class ChartSeriesData
    {


        public string Color { get; set; }
        public List<ChartDataItem> Data { get; set; }

        public string SeriesName { get; set; }
    }
    /// <summary>
    /// One raw source row; every field, including the numbers, is kept as a string.
    /// </summary>
    public class SourceDataItem
    {
        public string Date { get; set; }
        public string FacetId { get; set; }
        public string Value { get; set; }
        public string ValuePerVisit { get; set; }
        public string Visits { get; set; }
    }
}
