<%-- Stand-in for the host platform's initialize pipeline: runs the module's processor once at start. --%>
<%@ Application Language="C#" %>
<script runat="server">
  void Application_Start()
  {
    new Sitecore.Speak.Charting.Pipelines.Initialize.RegisterRoutes().Process(new Sitecore.Pipelines.PipelineArgs());
  }
</script>
