using Global.Config;
using Xunit;

namespace Program.Tests
{
    public class BuildInfoTests
    {
        [Fact]
        public void BuildIdIsPipelineIdDotBuildDate()
        {
            // BuildId must be PipelineId, a dot, and then the build date as month.day.year in the
            // invariant culture.
            Assert.Equal(BuildInfo.PipelineId + "." + BuildInfo.BuildDate.ToString("MM.dd.yyyy", System.Globalization.CultureInfo.InvariantCulture), BuildInfo.BuildId);
        }
    }
}
