/*
 * Enumerates three Unicode encodings: UTF-8, UTF-16 and UTF-32.
 */
namespace Sitecore.Speak.Charting.Application.Controllers
{
  public enum EncodingType
  {
    UTF8,
    UTF16,
    UTF32
  }
}
