using System.Web.Mvc;
using System.Web.Routing;
using Sitecore.Configuration;
using Sitecore.Pipelines;
using Sitecore.Speak.Charting.Application.Controllers;

namespace Sitecore.Speak.Charting.Pipelines.Initialize
{
  /// <summary>
  /// Initialize pipeline processor that maps the module's commands under the configured prefix.
  /// </summary>
  public class RegisterRoutes
  {
    public virtual void Process(PipelineArgs args)
    {
      RouteTable.Routes.MapRoute("SpeakCharting", SpeakChartingSettings.Mvc.CommandRoutePrefix + "{controller}/{action}", null,
        new[] { typeof(ChartController).Namespace });
    }
  }
}
