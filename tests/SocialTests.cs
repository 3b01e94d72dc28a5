// Achievements, Facebook friends and the cloud (issue 6): the awards list, popup, badge and prize; the login
// group, its bonus, the top friends and the score post; cloud friends with medals and collect; the test panels.
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each test makes its own GameSession. Runs in one session share its save, cloud and Facebook
/// files, so later runs see what earlier ones wrote.
/// </summary>
public class SocialTests
{
    /// <summary>
    /// Three seconds pass before the first menu command.
    /// </summary>
    const string Start = "wait 3\n";
    /// <summary>
    /// Opens the top friends tab, clicks login and gives it 2 s.
    /// </summary>
    const string Login = "click AchievementsButton\nclick ButtonTopFriends\nclick FBLoginButton\nwait 2\n";
    /// <summary>
    /// Facebook ids: Maria's as a friend, and the player's own, which also keys the player's cloud
    /// record.
    /// </summary>
    const string Maria = "100000000000002", Me = "100000000000001";
    // Three heavy cats on the left: the branch fails in ~7 s whatever the birds do.
    const string LostRound = "click CatButton\nwait 1\n" + "drag Cat3Button left\ndrag Cat3Button left\ndrag Cat3Button left\n" +
                             "wait 11\nshow ScoreLabel\nclick GoToMenuButton\nwait 1\n";

    /// <summary>The text of every `show NAME` printout of that label, in order.</summary>
    static string[] Texts(string o, string name) =>
        Regex.Matches(o, Regex.Escape("/" + name) + @" \(active\)[^\n]*\n  Text[^:]*: text=""([^""]*)""").Select(m => m.Groups[1].Value).ToArray();

    /// <summary>Puts players' records in the cloud dataset, as other players' runs leave them.</summary>
    static void Cloud(GameSession s, params (string id, string name, int medal, int played)[] users) =>
        File.WriteAllText(Path.Combine(s.CloudDir, "UsersDataInfo.json"), JsonSerializer.Serialize(new
        {
            SyncCount = 1,
            Records = users.ToDictionary(u => u.id, u => new
            {
                Value = "{\"UserCognitoData\":{\"UserData\":{\"score\":0,\"user\":{\"name\":\"" + u.name + "\",\"id\":\"" + u.id +
                        "\"}},\"Medals\":[{\"medalType\":" + u.medal + ",\"medalCounts\":1}],\"Collects\":{\"MaxCollects\":50," +
                        "\"CollectsAmmount\":0},\"PlayedGamesAmmount\":" + u.played + "}}",
                SyncCount = 1
            })
        }));

    /// <summary>
    /// The Value string of one cloud record. A missing key throws.
    /// </summary>
    static string Record(GameSession s, string key) => JsonDocument.Parse(File.ReadAllText(Path.Combine(s.CloudDir, "UsersDataInfo.json")))
        .RootElement.GetProperty("Records").GetProperty(key).GetProperty("Value").GetString();

    /// <summary>
    /// The player's score in the Facebook file, as JSON text.
    /// </summary>
    static string FbScore(GameSession s) =>
        JsonDocument.Parse(File.ReadAllText(s.FacebookFile)).RootElement.GetProperty("me").GetProperty("score").ToString();

    #region Jobs

    [Fact]
    public void Achievements_ListedThenOpenedByEggs_PopupBadgeAndPrizeTakenOnceAndSaved()
    {
        using var s = new GameSession();
        // A fresh save lists the awards with no progress.
        var o = s.Run(Start + "click AchievementsButton\nwait 1\nshow\n");
        foreach (var line in new[] { "Name: Egg Finder", "Name: Egg Hunter", "Name: Egg Master", "Description: Collect 10 eggs", "PBBackImage/PBFillLable: 0%" })
            Assert.Contains("MyAvardsContent/AchievementItem(Clone)/" + line, o);

        // 9 of the 10 eggs already counted (as earlier rounds leave Ach.sav): one egg in a round opens it.
        string ach = Path.Combine(s.SaveDir, "Ach.sav");
        // Raises only the first 0.0 progress in the saved file to 0.9. Ach.sav exists because the
        // run above wrote it.
        File.WriteAllText(ach, new Regex("\"AchOpenPercents\":0.0").Replace(File.ReadAllText(ach), "\"AchOpenPercents\":0.9", 1));
        // Sixty rounds of taps 0.2 s apart, about 12 s of tapping.
        var taps = string.Concat(Enumerable.Repeat("wait 0.2\ntap Egg_normal\ntap Egg_x2\ntap Egg_x3\n", 60));
        // Reads the progress, plays with taps, shows the popup's name, and exits the round. Then
        // it checks the badge and takes the prize twice.
        o = s.Run(Start + "click AchievementsButton\nwait 1\nshow PBFillLable\nclick CatButton\n" + taps + "show NameLable\n" +
                  "click PauseButton\nclick ButtonExit\nwait 10\nclick GoToMenuButton\nwait 1\nshow NotificationImage\n" +
                  "click AchievementsButton\nwait 1\nshow FishesCountLable\nclick TPButton\nshow FishesCountLable\n" +
                  "click TPButton\nshow FishesCountLable\nquit\n");
        // The 0.9 progress shows as 90%.
        Assert.Equal("90%", Texts(o, "PBFillLable")[0]);
        // One collected egg opened Egg Finder, and its popup names it.
        Assert.Equal("Egg Finder", Texts(o, "AchievementContainer/NameLable")[0]);
        Assert.Contains("NotificationImage (active)", o);
        var fish = Texts(o, "FishesCountLable").Select(int.Parse).ToArray();
        // The prize adds 3 fish once, and the second click adds nothing.
        Assert.Equal(new[] { fish[0], fish[0] + 3, fish[0] + 3 }, fish);
        // The eggs_10 entry is open with its prize taken. The pattern cannot cross into another
        // entry's Id.
        Assert.Matches("\"eggs_10\"(?:(?!\"Id\").)*\"IsOpen\":true(?:(?!\"Id\").)*\"IsTakePrize\":true", File.ReadAllText(ach));
    }

    [Fact]
    public void Facebook_LoginGroupWhileLoggedOut_LoginGivesBonusAndTopFriends_InviteAndShareRun()
    {
        using var s = new GameSession();
        // The group is shown while logged out. After login, the run shows everything, then uses
        // the invite and share buttons.
        var o = s.Run(Start + "click AchievementsButton\nclick ButtonTopFriends\nshow FBLogInGroup\nclick FBLoginButton\nwait 2\n" +
                      "show FBLogInGroup\nshow\nshow TFHighScoresContent/Alex/ItemBackImage\nclick InviteFriends\nclick ShareFB\nclick CatButton\nwait 1\nquit\n");
        // While logged out, the login group is shown.
        Assert.Contains("FBLogInGroup (active)", o);
        // After the login it is hidden.
        Assert.Contains("FBLogInGroup (inactive)", o);
        // The currency counts after the first-login bonus.
        Assert.Contains("CurrencyPanel/EggsCountLable: 305", o);
        Assert.Contains("CurrencyPanel/FishesCountLable: 15", o);
        // The friends' rows with their scores.
        foreach (var row in new[] { "Maria/ProfileScores: 31", "Tom/ProfileScores: 18", "Alex/ProfileScores: 12", "Nina/ProfileScores: 7" })
            Assert.Contains("TFHighScoresContent/" + row, o);
        Assert.Matches(@"Alex/ItemBackImage \(\w+\).* sprite BackMe", o); // the player's row
        Assert.Contains("Facebook: invited friends", o);
        // Sharing opens the feed dialog URL.
        Assert.Contains("OpenURL: http://www.facebook.com/dialog/feed", o);
        Assert.Contains("Scene: GameScene", o); // the game runs again once the login and invite dialogs close
    }

    [Fact]
    public void Cloud_FriendsRecordLoadedAtStart_ShownWithMedalsAndCollectProgress()
    {
        using var s = new GameSession();
        // Maria is a Facebook friend and has a medal. Zed is only in the cloud.
        Cloud(s, (Maria, "Maria", 1, 30), ("100000000000009", "Zed", 0, 5));
        // Lists the friends and Maria's medal, then opens the collect tab with its prize group.
        var o = s.Run(Start + Login + "click ButtonAchievents\nclick ButtonMyFriends\nshow\nshow MyFriendsContent/Maria/MedalConteiner/MedalPrefab(Clone)\n" +
                      "click ButtonTopFriends\nclick TFCollectButton\nshow\nshow TakePrizeGroup\nquit\n");
        Assert.Contains("MyFriendsContent/Maria/ItemUserProfileName: Maria", o);
        Assert.DoesNotContain("MyFriendsContent/Zed", o); // not a Facebook friend
        Assert.Matches(@"MedalPrefab\(Clone\) \(active\).* sprite SilverPaw", o);
        // Maria's 30 played rounds, shown against a maximum of 50.
        Assert.Contains("TFCollectContent/Maria/ScoresGroup/FProgressBar/PBFillScoresLable: 30/50 hunts", o);
        // Below 50, no prize is offered.
        Assert.Contains("TakePrizeGroup (inactive)", o);
    }

    [Fact]
    public void CloudTestPanel_SavesAndLoadsFriendsData_FriendsListedOnce()
    {
        using var s = new GameSession();
        Cloud(s, (Maria, "Maria", 1, 30));
        // Saves and loads friend data from the test panel, closes the panel, then logs in and
        // lists friends.
        var o = s.Run(Start + "click DebugButton\nclick SaveFriendDataButton\nwait 1\nclick LoadFriendDataButton\nwait 1\nclick DebugButton\n" +
                      Login + "click ButtonAchievents\nclick ButtonMyFriends\nshow\nquit\n");
        // The saved data is kept under its own cloud key.
        Assert.Contains("\"UserCognitoData\"", Record(s, "SavedFriendsData"));
        // Loading prints back the same data.
        Assert.Matches("loaded data: \\{\"UserCognitoData\"", o);
        // Each sync reloads the records: a friend still gets one row.
        Assert.Single(Regex.Matches(o, "MyFriendsContent/Maria/ItemUserProfileName"));
    }

    [Fact]
    public void FacebookTestScreen_LogsIn_ListsScores_PostsAScore()
    {
        using var s = new GameSession();
        // Queries scores before and after login, posts a score, then queries again.
        var o = s.Run(Start + "click DebugButton\nclick GetScoresButton\nshow Scores\nclick LogInButton\nwait 1\nshow Scores\nshow UserNameLable\n" +
                      "click SetScoresButton\nclick GetScoresButton\nshow Scores\nquit\n");
        var scores = Texts(o, "Scores");
        Assert.Equal("", scores[0]); // logged out: no query
        // After login, the scores come highest first.
        Assert.Equal("Maria:31 Tom:18 Alex:12 Nina:7", scores[1].Trim());
        // The player's name after login.
        Assert.Equal("Alex", Texts(o, "UserNameLable")[0]);
        Assert.Contains("Set scores:{\"success\":true}", o);
        int posted = int.Parse(FbScore(s));
        // The posted score lies between 15 and 49, bounds included.
        Assert.InRange(posted, 15, 49);
        // The next query lists the player with the posted score.
        Assert.Contains("Alex:" + posted, scores[2]);
    }

    [Fact]
    public void RoundScore_PostedToFacebookAndCloud_NoMedalBelowTheThreshold()
    {
        using var s = new GameSession();
        // Logs in, then loses a round to the heavy left side.
        var o = s.Run(Start + Login + LostRound + "quit\n");
        // The round's score, from the ScoreLabel show.
        string score = Regex.Match(o, "text=\"SCORE: (\\d+)\"").Groups[1].Value;
        Assert.True(int.Parse(score) is > 0 and < 150000);
        // The same score went to Facebook and into the player's cloud record.
        Assert.Equal(score, FbScore(s));
        string me = Record(s, Me);
        Assert.Contains("\"score\":" + score, me);
        // No medal is recorded for this score.
        Assert.Contains("\"Medals\":[]", me);
        s.Run(Start + Login + "quit\n"); // the next login reads the score back from Facebook
        Assert.Contains("\"score\":" + score, Record(s, Me));
    }

    [Fact]
    public void PlayedRounds_CountedInTheCloudRecord_ShownInAFriendsCollectTab()
    {
        using var s = new GameSession();
        // Two lost rounds as the player, in one save.
        s.Run(Start + Login + LostRound + "quit\n");
        s.Run(Start + Login + LostRound + "quit\n"); // the count comes back from the cloud at login
        // A second Facebook file, where Maria is the player and the player is her friend Alex.
        s.Env["FB_STANDIN_FILE"] = Path.Combine(s.Dir, "maria.json");
        File.WriteAllText(s.Env["FB_STANDIN_FILE"], "{\"me\":{\"id\":\"" + Maria + "\",\"first_name\":\"Maria\",\"score\":31}," +
            "\"friends\":[{\"id\":\"" + Me + "\",\"name\":\"Alex\",\"score\":12}]}");
        // Runs as Maria with a new save folder, so only the cloud links her to the player's
        // rounds.
        var o = s.Run(Start + Login + "click TFCollectButton\nshow\nquit\n", Path.Combine(s.Dir, "maria"));
        // The player's two rounds show in Maria's collect tab.
        Assert.Contains("TFCollectContent/Alex/ScoresGroup/FProgressBar/PBFillScoresLable: 2/50 hunts", o);
    }

    #endregion

    #region Rules and error paths

    [Fact]
    public void AchievementPrize_TakenInAnEarlierRun_NotOfferedAgain_NoBadge()
    {
        using var s = new GameSession();
        // A save with eggs_10 open and its prize already taken.
        File.WriteAllText(Path.Combine(s.SaveDir, "Ach.sav"), "{\"Achievements\":[{\"Id\":\"eggs_10\",\"Name\":\"Egg Finder\",\"NeedToOpenAmmount\":10," +
            "\"Stars\":0,\"DescriptionForOpen\":\"Collect {0} eggs\",\"IsOpen\":true,\"AchOpenPercents\":1.0,\"IsTakePrize\":true,\"ResourcesPath\":\"\"}]}");
        var o = s.Run(Start + "show NotificationImage\nclick AchievementsButton\nwait 1\nshow PBFillLable\nshow TPGroup\nclick TPButton\nshow FishesCountLable\nquit\n");
        // With the prize taken, no badge shows on the menu.
        Assert.Contains("NotificationImage (inactive)", o);
        // The award shows full progress, yet the prize group is hidden.
        Assert.Equal("100%", Texts(o, "PBFillLable")[0]);
        Assert.Contains("TPGroup (inactive)", o);
        // The fish count is unchanged by the click.
        Assert.Equal("10", Texts(o, "FishesCountLable")[0]);
    }

    [Fact]
    public void FacebookFirstLoginBonus_GivenOnceAcrossRuns()
    {
        using var s = new GameSession();
        // The first run logs in and takes the bonus.
        s.Run(Start + Login + "quit\n");
        var o = s.Run(Start + "click AchievementsButton\nclick ButtonTopFriends\nshow AddEggsText\nclick FBLoginButton\nwait 2\n" +
                      "show EggsCountLable\nshow FishesCountLable\nquit\n");
        Assert.Contains("Text (disabled): text=\"+5\"", o); // the bonus is no longer offered
        // The counts match those after a single first login.
        Assert.Equal("305", Texts(o, "EggsCountLable")[0]);
        Assert.Equal("15", Texts(o, "FishesCountLable")[0]);
    }

    [Fact]
    public void CollectPrize_OfferedAtFullProgress_TakenOnce_SavedInTPsav()
    {
        using var s = new GameSession();
        // Maria played 50 rounds, which is full progress.
        Cloud(s, (Maria, "Maria", 0, 50));
        const string collect = Start + Login + "click ButtonTopFriends\nclick TFCollectButton\nshow TakePrizeGroup\n";
        var o = s.Run(collect + "click TakePrizeButton\nshow PBFillScoresLable\nquit\n");
        // At full progress, the prize is offered.
        Assert.Contains("TakePrizeGroup (active)", o);
        Assert.Equal("50/50 hunts", Texts(o, "PBFillScoresLable")[0]);
        // Taking the prize records Maria's id in TP.sav.
        Assert.Contains(Maria, File.ReadAllText(Path.Combine(s.SaveDir, "TP.sav")));
        o = s.Run(collect + "quit\n");
        // A later run does not offer it again.
        Assert.Contains("TakePrizeGroup (inactive)", o);
    }

    [Fact]
    public void CloudSync_CloudFolderMissing_FailureLogged_FacebookFriendsStillListed()
    {
        using var s = new GameSession();
        // With no cloud folder, the sync fails.
        Directory.Delete(s.CloudDir, true);
        var o = s.Run(Start + Login + "show\nclick ButtonAchievents\nclick ButtonMyFriends\nshow\nquit\n");
        Assert.Contains("Syncing to CognitoSync Cloud failed", o);
        // The Facebook friends still show in top friends.
        Assert.Contains("TFHighScoresContent/Maria/ProfileScores: 31", o);
        // No friend rows come from the cloud.
        Assert.DoesNotContain("MyFriendsContent/", o);
    }

    [Fact]
    public void Facebook_Unreachable_LoginEndsWithoutAnException()
    {
        using var s = new GameSession();
        // Points the game at a Facebook file that does not exist.
        s.Env["FB_STANDIN_FILE"] = Path.Combine(s.Dir, "missing.json");
        var o = s.Run(Start + Login + "quit\n");
        Assert.Contains("Is logged in", o);
        // The output includes stderr, so no exception was printed anywhere.
        Assert.DoesNotContain("Exception", o);
    }

    #endregion
}
