/*
 * Checks the version comparison and the change log download against a site that is a local folder
 * reached through a file URI.
 */
using System.IO;
using Xunit;

namespace CheckFWHash.Tests
{
    public class FundeWebTests
    {
        [Fact]
        public void NewVersionOnlyWhenTheSiteIsNewer()
        {
            var (inst, site) = TestData.Installation(withErrors: false);
            TestData.Load(inst, site);
            Assert.Null(GlobalVars.FundeWeb.NewVersion());

            // 2.1.10 beats the installed 2.1.3 because Version compares each part as a number;
            // compared as strings it would sort lower.
            File.WriteAllText(new System.Uri(site).LocalPath + "version.txt", "2.1.10");
            Assert.Equal("2.1.10", GlobalVars.FundeWeb.NewVersion());
        }

        [Fact]
        public void DownloadChangeLogFromTheSite()
        {
            var (inst, site) = TestData.Installation(withErrors: false);
            TestData.Load(inst, site);
            // Fails, and logs the error, while changelog.txt is absent.
            Assert.False(GlobalVars.FundeWeb.DownloadChangeLog());

            File.WriteAllText(new System.Uri(site).LocalPath + "changelog.txt", "FundeWeb 2.1.4");
            Assert.True(GlobalVars.FundeWeb.DownloadChangeLog());
            Assert.Equal("FundeWeb 2.1.4", File.ReadAllText(GlobalVars.FundeWeb.ChangeLog));
        }
    }
}
