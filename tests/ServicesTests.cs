/*
 * Boots to the map on a fresh device, opens London's achievement after a cloud tap, and checks
 * which ids reach the social platform and with what progress.
 */
using System.Linq;
using RenriLia.Game;
using RenriLia.Host;
using RenriLia.Services;
using UnityEngine;
using Xunit;

namespace RenriLia.Tests
{
    /// <summary>The services: achievements, reported under the ids of the platform's configuration.</summary>
    [Collection("Engine")]
    public class ServicesTests
    {
        [Fact]
        public void OpenAchievementReportsThatAchievementsId()
        {
            TestWorld.FreshDevice();
            Player.Setup();
            FlowTests.BootToMap();
            // Cleared after booting so the assertions below see only the reports the two calls
            // make.
            Social.ReportedProgress.Clear();

            Object.FindObjectOfType<AchievementsManager>().RegisterCloudTap();
            AchievementsSystem.instance.OpenCityAchievement(City.London);

            Assert.Equal(new[] { GPGSIds.achievement_4, GPGSIds.achievement_15 },
                Social.ReportedProgress.Select(report => report.id).ToArray());
            Assert.All(Social.ReportedProgress, report => Assert.Equal(100.0, report.progress));
            Assert.Empty(Engine.Errors);
        }
    }
}
