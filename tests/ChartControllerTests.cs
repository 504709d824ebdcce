/*
 * Checks the chart controller against the real website folder on disk. The constructor mocks an
 * HTTP context whose MapPath prepends the site root to the virtual path and whose response cookies
 * go into a collection the tests can read, so actions load the demo JSON files and their cookies
 * can be checked. File tests compare the returned bytes with the same file read directly, and echo
 * tests serialize the JSON result and compare the string. The route test runs the registration
 * pipeline step and resolves a URL against the global route table.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Script.Serialization;
using Moq;
using Sitecore.Pipelines;
using Sitecore.Speak.Charting.Application.Controllers;
using Sitecore.Speak.Charting.Pipelines.Initialize;
using Xunit;

namespace Charting.Tests
{
  public class ChartControllerTests
  {
    /// <summary>
    /// Resolved four levels up from the test binary folder, so the tests depend on that folder
    /// layout and on the demo JSON files being present.
    /// </summary>
    private static readonly string Site = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../website"));
    private const string Demos = "/sitecore/shell/client/Applications/Demos/SpeakCharting/";

    private readonly HttpCookieCollection cookies = new HttpCookieCollection();
    private readonly ChartController controller = new ChartController();

    public ChartControllerTests()
    {
      var server = new Mock<HttpServerUtilityBase>();
      // Plain concatenation with no normalization, so a virtual path must start with a slash, and
      // a path holding ".." is passed on as given.
      server.Setup(s => s.MapPath(It.IsAny<string>())).Returns<string>(virtualPath => Site + virtualPath);
      var http = new Mock<HttpContextBase>();
      http.Setup(h => h.Server).Returns(server.Object);
      // xUnit builds a new instance for each test, so every test gets its own controller and an
      // empty cookie collection, and cookie assertions see only that test's action.
      http.Setup(h => h.Response.Cookies).Returns(cookies);
      controller.ControllerContext = new ControllerContext(http.Object, new RouteData(), controller);
    }

    [Fact]
    public void RegisterRoutesMapsThePrefixToTheChartController()
    {
      // RouteTable.Routes is static, so the registered route stays in place for the rest of the
      // process.
      new RegisterRoutes().Process(new PipelineArgs());
      var http = new Mock<HttpContextBase>();
      http.Setup(h => h.Request.AppRelativeCurrentExecutionFilePath).Returns("~/api/sitecore/speakcharting/Chart/Data");
      // Route matching also reads PathInfo, so it is set to empty instead of being left unset on
      // the mock.
      http.Setup(h => h.Request.PathInfo).Returns("");

      var route = RouteTable.Routes.GetRouteData(http.Object);

      Assert.Equal("Chart", route.Values["controller"]);
      Assert.Equal("Data", route.Values["action"]);
      // The Namespaces data token limits controller lookup to the namespace of ChartController.
      Assert.Equal(new[] { typeof(ChartController).Namespace }, route.DataTokens["Namespaces"]);
    }

    [Fact]
    public void TestGenericRequestDataEchoesTheQuery()
    {
      // Each argument is a distinct value, so a property filled from the wrong argument shows up
      // in the serialized string, which also fixes the property order.
      AssertJson(controller.TestGenericRequestData("x", "asc", "10", "2", "week", "p", "r"),
        @"{""DataUrl"":""x"",""Sorting"":""asc"",""PageSize"":""10"",""PageNumber"":""2"",""ResolutionRange"":""week"",""Parameters"":""p"",""RequestParameters"":""r""}");
    }

    [Fact]
    public void TestRequestDataEchoesTheQuery()
    {
      AssertJson(controller.TestRequestData("x", "03-01-2026", "03-31-2026", "day", "month", "p", "r"),
        @"{""DataUrl"":""x"",""DateFrom"":""03-01-2026"",""DateTo"":""03-31-2026"",""Resolution"":""day"",""ResolutionRange"":""month"",""Parameters"":""p"",""RequestParameters"":""r""}");
    }

    [Fact]
    public void DataServesTheTrafficFileLowerCasingOnlyTheResolution()
    {
      // Only the resolution is lower-cased: "Day" still finds the day file, but the test expects a
      // 404 when the range is "Week" instead of "week".
      AssertFile(controller.Data(resolution: "Day", resolutionRange: "week"), "ChartData/JSON/Traffic/week_day.json", "text/json");
      Assert.Equal("TestCookie Value", cookies["TestCookie"].Value);
      Assert.Equal(404, Assert.Throws<HttpException>(() => controller.Data(resolution: "day", resolutionRange: "Week")).GetHttpCode());
    }

    [Fact]
    public void DataServesNoFileOutsideItsFolder()
    {
      // The test expects a 404, not the Journey file, when the range contains "../".
      Assert.Equal(404, Assert.Throws<HttpException>(() => controller.Data(resolution: "day", resolutionRange: "../Journey/month")).GetHttpCode());
    }

    [Fact]
    public void MapDataServesTheRegionFile()
    {
      AssertFile(controller.MapData(resolution: "Day", resolutionRange: "month", region: "eu"), "ChartData/JSON/Mapping/eu/month_day.json", "text/json");
      Assert.Equal("TestCookie Value", cookies["TestCookie"].Value);
    }

    [Fact]
    public void GetJourneyDataFromFileServesTheJourneyFileAsApplicationJson()
    {
      // Unlike the other actions, the journey file comes back as application/json, and empty
      // strings fill the arguments it doesn't use.
      AssertFile(controller.GetJourneyDataFromFile("", "", "", "Day", "month", "", ""), "ChartData/JSON/Journey/month_day.json", "application/json");
      Assert.Equal("TestCookie Value", cookies["TestCookie"].Value);
    }

    [Fact]
    public void GetListDataServesTheListFile()
    {
      AssertFile(controller.GetListData("top"), "UltraData/JSON/List/top.json", "text/json");
      // The list action sets no cookie, so the collection stays empty.
      Assert.Null(cookies["TestCookie"]);
    }

    private static void AssertJson(ActionResult result, string json)
    {
      // MVC refuses a JSON result on a GET request unless AllowGet is set.
      Assert.Equal(JsonRequestBehavior.AllowGet, ((JsonResult)result).JsonRequestBehavior);
      Assert.Equal(json, new JavaScriptSerializer().Serialize(((JsonResult)result).Data));
    }

    private static void AssertFile(FileResult result, string file, string contentType)
    {
      // ReadAllText drops any byte-order mark and GetBytes adds none, so the action must return
      // UTF-8 bytes of the file's text with no mark.
      Assert.Equal(Encoding.UTF8.GetBytes(File.ReadAllText(Site + Demos + file)), ((FileContentResult)result).FileContents);
      Assert.Equal(contentType, result.ContentType);
      // Every file action is expected to use the same download name.
      Assert.Equal("data.json", result.FileDownloadName);
    }
  }
}
