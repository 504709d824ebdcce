// Stand-in for the host platform's pipeline arguments, which its initialize pipeline hands to
// each processor; the module reads nothing from them.
namespace Sitecore.Pipelines
{
  public class PipelineArgs
  {
  }
}
