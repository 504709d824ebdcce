/*
 * Reads the MVC command route prefix from the SpeakChartingSettings.Mvc.CommandRoutePrefix
 * setting, falling back to a built-in default.
 */
namespace Sitecore.Configuration
{
  public class SpeakChartingSettings
  {
    public static class Mvc
    {
      public static string CommandRoutePrefix
      {
        get
        {
          return Settings.GetSetting("SpeakChartingSettings.Mvc.CommandRoutePrefix", "api/sitecore/speakcharting/");
        }
      }
    }
  }
}
