/*
 * Hands out series colours from a fixed table of 48 hex strings. The lookup index wraps around the
 * table, so any non-negative series count gets a colour, with repeats once the count passes 48.
 * InizializeChartAxisDatasets asks for indexes 0, 1, 2 and so on, one per facet.
 */
namespace Sitecore.Speak.Charting.Application.Controllers
{
  public static class SeriesColors
  {
    /// <summary>
    /// Order matters here: the first entry goes to the first facet, the second to the next, and
    /// after the 48th the sequence starts again.
    /// </summary>
    private static string[] colors = new string[]
    {
      "76ABD6",
      "D5C676",
      "FF8E4C",
      "B19BA6",
      "FFD94C",
      "9EBF8D",
      "D9B073",
      "D93B1C",
      "D4E5F3",
      "F2EDD4",
      "FFDCC7",
      "E7E0E3",
      "FFF3C7",
      "E1EBDB",
      "F3E7D3",
      "F5BEB2",
      "629FD0",
      "CFBD63",
      "FF7E33",
      "A58D99",
      "FFD333",
      "90B67C",
      "D3A55F",
      "C73619",
      "B1CFE8",
      "E7DEB1",
      "FFBF99",
      "D2C6CC",
      "FFE999",
      "C8DBBE",
      "E9D2AF",
      "EF9381",
      "4E93CB",
      "C9B54F",
      "FF6E19",
      "9A7E8C",
      "FFCE19",
      "82AD6C",
      "CE994B",
      "B53117",
      "95BEE0",
      "DFD396",
      "FFA875",
      "C3B2BA",
      "FFE275",
      "B4CEA7",
      "E2C293",
      "E65538"
    };

    /// <summary>
    /// Wraps modulo Length (48), so index 50 gives 50 % 48 = 2, the third colour; a negative
    /// index throws.
    /// </summary>
    public static string GetColorAtIndex(int index)
    {
      return SeriesColors.colors[index % SeriesColors.colors.Length];
    }
  }
}
