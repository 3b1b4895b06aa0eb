/*
 * Drives one Play session from first launch through the privacy policy, game start and tutorial to
 * the beach menu, then checks that every listed save file exists and no logged line starts with
 * error.
 */
using System.IO;
using Xunit;

public class TitleTests
{
	[Fact]
	public void NewUserAgreesToThePolicyAndReachesTheBeachMenuThroughTheTutorial()
	{
		using (Play play = new Play())
		{
			Assert.Contains("sound BGM_Menu", play.Lines);
			Assert.Contains("sound SE_Ocean", play.Lines);
			string screen = play.Show();
			Assert.Contains("PrivacyPolicy", screen);
			Assert.DoesNotContain("GameStartButton", screen);

			play.Do("tap PrivacyPolicy/AgreeButton");
			screen = play.Show();
			Assert.DoesNotContain("PrivacyPolicy", screen);
			Assert.Contains("GameStartButton", screen);

			play.Do("tap TitleManager/GameStartButton");
			Assert.Contains("  Tutorial [button]", play.Show());

			Assert.Contains("scene BeachMenu", play.Do("tap TitleManager/Tutorial", "wait 2"));
			foreach (string file in new[] { "system.dat", "player.dat", "chara.dat", "stage.dat", "stageInfo.dat", "star.dat", "common.dat" })
			{
				// The file name is the failure message, so a failing run names the missing file.
				Assert.True(File.Exists(Path.Combine(play.Data, file)), file);
			}
			Assert.DoesNotContain(play.Lines, line => line.StartsWith("error"));
		}
	}
}
