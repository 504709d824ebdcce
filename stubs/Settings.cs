// Stand-in for the host platform's settings API: only the member the module calls.
using System.Configuration;

namespace Sitecore.Configuration
{
  public static class Settings
  {
    /// <summary>
    /// Returns the appSettings value of that name from the web application's Web.config, else
    /// defaultValue.
    /// </summary>
    public static string GetSetting(string name, string defaultValue)
    {
      return ConfigurationManager.AppSettings[name] ?? defaultValue;
    }
  }
}
