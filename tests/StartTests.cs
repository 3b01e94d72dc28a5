// The start (issue 7): every screen run from the README's command: splash, options and pause, the end of a
// round, the tutorial, the menu's ways out, share links, the NTP clock, the debug overlay and DataLoader.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameSession;

/// <summary>
/// Each test starts its own GameSession, gives Run a newline-separated script (wait in seconds,
/// click, drag, key, mouse, show) and checks the text that comes back; Block and Text come from
/// GameSession through the using static line.
/// </summary>
public class StartTests
{
    /// <summary>The values a label shows in the `show` listings, in order.</summary>
    static string[] Label(string output, string name) =>
        Regex.Matches(output, "(?m)^(?:\\S*/)?" + Regex.Escape(name) + ": (.*?)\r?$").Select(m => m.Groups[1].Value).ToArray();

    /// <summary>
    /// Reads only the first line of the nth listing of name and returns the word after a trailing
    /// "sprite ". A listing whose first line has no sprite gives an empty string, because a failed
    /// match's group value is empty.
    /// </summary>
    static string Sprite(string output, string name, int nth = 0) =>
        Regex.Match(Block(output, name, nth).Split('\n')[0], @"sprite (\S+)$").Groups[1].Value;

    /// <summary>
    /// Joins the first word of every "Scene: " line in output order, so a run that loads Preload,
    /// Menu and then GameScene yields "Preload,Menu,GameScene". Comparing the whole chain checks
    /// both which scenes loaded and their order.
    /// </summary>
    static string Scenes(string output) => string.Join(",", Regex.Matches(output, @"(?m)^Scene: (\S+)").Select(m => m.Groups[1].Value));

    /// <summary>
    /// The splash test below finds no menu at 1.5 s but an active one a second later, so three
    /// seconds put every script in the menu before its first click.
    /// </summary>
    const string Start = "wait 3\n";
    // Four heaviest cats on the left: no birds on the right outweigh them, so the branch fails in ~7 s.
    const string Cats = "drag Cat3Button left\ndrag Cat3Button left\ndrag Cat3Button left\ndrag Cat3Button left\n";
    /// <summary>
    /// Round opens a game and loads it with Cats. Tests that append waits of seven seconds or more
    /// land in the save-me countdown that follows the fail.
    /// </summary>
    const string Round = Start + "click CatButton\nwait 0.8\n" + Cats;
    /// <summary>
    /// Eleven seconds cover the fall and the whole save-me countdown, so the bare show lists the
    /// results window.
    /// </summary>
    const string ToResults = "wait 11\nshow\n";

    #region Jobs

    [Fact]
    public void Splash_StartsAnalytics_AndOpensTheMenuAfterItsWait()
    {
        using var s = new GameSession();
        var o = s.Run("wait 1.5\nshow MenuManager\nwait 1\nshow MenuManager\n");
        // The three positions must come in this order: analytics logged, then the early show
        // finding no MenuManager, then the Menu scene line. A missing analytics line gives -1 and
        // fails the first check.
        int analytics = o.IndexOf("GameAnalytics initialized"), early = o.IndexOf("no object MenuManager");
        Assert.True(0 <= analytics && analytics < early && early < o.IndexOf("Scene: Menu"));
        Assert.Contains("(active)", Block(o, "MenuManager"));
    }

    [Fact]
    public void Options_SoundAndMusicSwitch_PauseWindowPausesResumesSwitchesAndExits()
    {
        using var s = new GameSession();
        // Sound and music are switched off in options, then a round is paused. CoinsLable is read
        // twice a second apart while paused, the pause window's buttons are flipped, and after
        // resuming CoinsLable is read a third time. The round is then exited to the menu.
        var o = s.Run(Start + "click OptionsButton\nwait 1\nclick SoundButton\nclick MusicButton\n" +
            "show SoundButton\nshow MusicButton\nshow MusicAudioSource\nclick CatButton\nwait 1\n" +
            "click PauseButton\nshow ButtonMusic\nshow CoinsLable\nwait 1\nshow CoinsLable\n" +
            "click ButtonMusic\nclick ButtonSound\nshow ButtonMusic\nshow ButtonSound\nclick ButtonResume\n" +
            "show UIPauseWindow/ContentContainer\nwait 1\nshow CoinsLable\nclick PauseButton\nclick ButtonExit\nwait 0.1\n" +
            "show SoundButton\nshow MusicButton\n");
        Assert.Equal("SoundOff", Sprite(o, "SoundButton"));
        Assert.Equal("MusicOff", Sprite(o, "MusicButton"));
        Assert.Contains("isPlaying=False", Block(o, "MusicAudioSource"));
        // Paused: the window shows the menu's choice and the score stands still.
        Assert.Contains("(active)", Block(o, "ButtonMusic"));
        Assert.Equal("music_off", Sprite(o, "ButtonMusic"));
        // The two paused readings must match; the third reading, one running second after resume,
        // must be larger.
        Assert.Equal(Text(o, "CoinsLable", 0), Text(o, "CoinsLable", 1));
        // After the clicks the pause window's music turns from off to on and its sound reads on,
        // so these buttons toggle from the state set in options.
        Assert.Equal("music_on", Sprite(o, "ButtonMusic", 1));
        Assert.Equal("sound_on", Sprite(o, "ButtonSound"));
        Assert.Contains("(inactive)", Block(o, "UIPauseWindow/ContentContainer"));
        Assert.True(int.Parse(Text(o, "CoinsLable", 2)) > int.Parse(Text(o, "CoinsLable", 1)));
        // ButtonExit in the pause window returns to the menu and does not restart the round.
        Assert.Equal("Preload,Menu,GameScene,Menu", Scenes(o));
        // Back in the menu, both option buttons show the choices made in the pause window.
        Assert.Equal("SoundOn", Sprite(o, "SoundButton", 1));
        Assert.Equal("MusicOn", Sprite(o, "MusicButton", 1));
    }

    [Fact]
    public void RoundEnd_SaveMeCountsDown_FabergePanelsGivePrizes_ResultsShowScoreAndEggs_MenuButton()
    {
        using var s = new GameSession();
        var o = s.Run(Round + "key T\nkey Y\nwait 7\nshow CostFishLable\nshow FillImage\nwait 1\nshow FillImage\n" +
            "wait 3\nshow\nmouse\nmouse\nwait 0.5\nshow\nmouse\nshow AmmountText\nmouse\nwait 0.5\nshow\nshow FishCountsLable\n" +
            "click GoToMenuButton\nwait 0.1\n");
        Assert.Equal("5", Text(o, "CostFishLable"));
        // Parses every fillAmount in output order. Here fill[0] and fill[1] are the two FillImage
        // listings taken a second apart, so the bar must start below full and then shrink.
        var fill = Regex.Matches(o, @"fillAmount=([\d.]+)").Select(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
        Assert.True(fill[0] < 1 && fill[1] < fill[0]);
        // Normal egg: eggs prize 10..59; diamond egg: fish prize 3..14 on top of the 10 fish.
        Assert.Contains("NormalFabergeWindow(Clone)/ContentContainer/AmmountText: ", o);
        // The second EggsLable value in the output is taken as the count after the normal Fabergé
        // prize and must lie in the prize's range.
        int eggs = int.Parse(Label(o, "EggsLable")[1]);
        Assert.InRange(eggs, 10, 59);
        Assert.Contains("DiamondFabergeWindow(Clone)/ContentContainer/AmmountText: ", o);
        // The diamond prize text starts with '+', which is stripped before parsing.
        int fish = int.Parse(Text(o, "AmmountText").TrimStart('+'));
        Assert.InRange(fish, 3, 14);
        // The fish balance is the starting 10 plus the prize; for example, a prize of 7 must read
        // "17".
        Assert.Equal((10 + fish).ToString(), Text(o, "FishCountsLable"));
        // The last CoinsLable value is the final score, which the results window repeats. On a
        // fresh save the record still reads 0.
        int score = int.Parse(Label(o, "CoinsLable").Last());
        Assert.Equal("SCORE: " + score, Label(o, "ScoreLabel").Single());
        Assert.Equal("EGGS: " + eggs, Label(o, "EggsLabel").Single());
        Assert.Equal("SCORE RECORD: 0", Label(o, "ScoreRecordLabel").Single());
        Assert.EndsWith(",GameScene,Menu", Scenes(o));
        Assert.True(File.Exists(Path.Combine(s.SaveDir, "Results.dat")));
    }

    [Fact]
    public void Tutorial_PlaysThrough_AndItsFinishButtonOpensTheGame()
    {
        using var s = new GameSession();
        var o = s.Run(Start + "click Tutorial\nwait 16\nshow BrancheControll\nshow tutorialCat\nshow EqualsPanel\n" +
            "click ResumeTutButton\nwait 20\nshow tutorialEgg\nshow FinishTutorialPanel\nshow\nclick FinishTutButton\nwait 0.1\n");
        // The bird sits on the left, the hand has hung the cat on the right: the branch is level.
        Assert.Contains("LeftBrancheMass=5, RightBrancheMass=5", Block(o, "BrancheControll"));
        // The cat must be active under the right catch point, which matches the 5/5 masses above.
        Assert.Contains("RightCatCatchpoint/tutorialCat (active)", Block(o, "tutorialCat"));
        Assert.Contains("(active)", Block(o, "EqualsPanel"));
        // No "no active button" report may appear, so every click in the script found its button.
        Assert.DoesNotContain("no active button", o);
        Assert.Contains("(inactive)", Block(o, "tutorialEgg"));
        Assert.Contains("(active)", Block(o, "FinishTutorialPanel"));
        Assert.Equal("1", Label(o, "CoinsLable").Single());
        // FinishTutButton goes straight from LearnScene to GameScene without passing through Menu.
        Assert.Equal("Preload,Menu,LearnScene,GameScene", Scenes(o));
    }

    [Fact]
    public void Menu_CatOpensARound_TutorialButtonOpensTheTutorial_EscapeQuits()
    {
        using var s = new GameSession();
        // Escape in the menu ends the run, so the later click on Tutorial loads no LearnScene. The
        // second Run checks that Tutorial does load it when nothing quits first.
        var o = s.Run(Start + "click CatButton\nwait 1\nclick PauseButton\nclick ButtonExit\nwait 0.1\n" +
            "key Escape\nclick Tutorial\nwait 1\n");
        Assert.Equal("Preload,Menu,GameScene,Menu", Scenes(o));
        Assert.Equal("Preload,Menu,LearnScene", Scenes(s.Run(Start + "click Tutorial\nwait 0.1\n")));
    }

    [Fact]
    public void ShareService_MenuShareButtonsOpenTheirAddresses()
    {
        using var s = new GameSession();
        var o = s.Run(Start + "click ShareFB\nclick ShareTW\nclick ShareGooglePlus\nclick ShareVK\n");
        // Collects each OpenURL address in the order the buttons were clicked.
        var urls = Regex.Matches(o, @"(?m)^OpenURL: (\S+)").Select(m => m.Groups[1].Value).ToArray();
        Assert.Equal(4, urls.Length);
        string[] hosts = { "http://www.facebook.com/dialog/feed?", "http://twitter.com/intent/tweet?", "http://plus.google.com/share?", "http://vk.com/share.php?" };
        for (int i = 0; i < 4; i++)
        {
            // The prefixes follow the click order: Facebook, Twitter, Google Plus, VK. Every link
            // carries the message with its spaces encoded as '+'.
            Assert.StartsWith(hosts[i], urls[i]);
            Assert.Contains("Come+and+catch+the+eggs+with+me", urls[i]);
        }
    }

    [Fact]
    public void NtpClock_CountsFromItsFirstAnswer()
    {
        // The machine's NTP server (chrony on 127.0.0.1, README) answers in real time: once the game has
        // started, about three real seconds pass between the first answer and the last, which the label counts.
        using var s = new GameSession();
        // The 4000 ms sleep comes before the game starts. After DebugButton, the 300 + 2500 + 300
        // ms of real sleep plus the game waits must show as 2 to 9 seconds, with the first two
        // fields at 0.
        var o = s.Run("#sleep 4000\n" + Start + "click DebugButton\n#sleep 300\nwait 1\n#sleep 2500\nwait 1\n#sleep 300\nwait 1\nshow LabelTime\n");
        Assert.Matches(@"^0:0:[2-9]$", Text(o, "LabelTime"));
    }

    [Fact]
    public void DataLoader_CopiesTheBundledTextToSaveDir_DebugOverlayListsTheLog()
    {
        using var s = new GameSession();
        var copy = Path.Combine(s.SaveDir, "AchievementsItems.json");
        // The copy is seeded with "stale" so that the first load finds different text and
        // overwrites it.
        File.WriteAllText(copy, "stale");
        var o = s.Run(Start + "click DebugButton\nclick LoadDataButton\nclick LoadDataButton\nshow LogLable\n");
        // After the loads, the copy must equal the bundled file in the test binary's Resources
        // folder.
        Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "AchievementsItems.json")), File.ReadAllText(copy));
        // The second load finds the same text and copies nothing.
        Assert.Single(Regex.Matches(o, "(?m)^sPath:" + Regex.Escape(copy)));
        // Searching only after the active LogLable listing shows that the overlay's log holds the
        // sPath entry, with a leading space.
        Assert.Contains(" sPath:" + copy, o.Substring(o.IndexOf("LogLable (active)")));
    }

    #endregion

    #region Rules

    [Fact]
    public void SaveMe_CostGrowsEachTime_TooLittleFishOpensTheShop_ClosingItResumesTheCountdown()
    {
        using var s = new GameSession();
        // The first PurchaseLiveButton click pays 5 fish and saves the round. Sixty drag-and-pay
        // steps then bring the next fail, and the payment attempted at that fail runs short.
        var o = s.Run(Round + "wait 7\nclick PurchaseLiveButton\nshow FishCountsLable\nshow BrancheControll\n" +
            "show UISaveMeWindow/ContentContainer\nshow CoinsLable\nwait 1\nshow CoinsLable\n" +
            // Cats again (again if a bird drops them) and a try to pay at each step: the next fail opens the shop.
            string.Concat(Enumerable.Repeat("drag Cat3Button left\nclick PurchaseLiveButton\n", 60)) +
            "show CostFishLable\nshow LabelMessege\nshow FillImage\nwait 1\nshow FillImage\nclick CloseButton\n" +
            "show SaveMeShop\nwait 4\nshow ResultWindow\n");
        // Paying leaves 10 - 5 = 5 fish, empties both sides of the branch, closes the countdown
        // window, and the score keeps rising.
        Assert.Equal("5", Text(o, "FishCountsLable"));
        Assert.Contains("LeftBrancheMass=0, RightBrancheMass=0", Block(o, "BrancheControll"));
        Assert.Contains("(inactive)", Block(o, "UISaveMeWindow/ContentContainer"));
        Assert.True(int.Parse(Text(o, "CoinsLable", 1)) > int.Parse(Text(o, "CoinsLable", 0)));
        // The cost rose from 5 to 6, so with 5 fish the message names a gap of 6 - 5 = 1.
        Assert.Equal("6", Text(o, "CostFishLable"));
        Assert.Equal("You need 1 more fish", Text(o, "LabelMessege"));
        // While the shop is open the countdown holds, so two FillImage listings taken a second
        // apart are identical.
        Assert.Equal(Block(o, "FillImage", 0), Block(o, "FillImage", 1));
        // Closing the shop hides it, and the countdown runs on to the results within four seconds.
        Assert.Contains("(inactive)", Block(o, "SaveMeShop"));
        Assert.Contains("(active)", Block(o, "ResultWindow"));
    }

    [Fact]
    public void Results_RecordsKeptInResultsDatAcrossRuns_ShareCarriesTheRecord_RestartPlaysAgain()
    {
        using var s = new GameSession();
        var first = s.Run(Start + "click CatButton\nwait 2\n" + Cats + ToResults + "click RestartButton\nwait 0.1\n");
        // The first run ends with a restart, so its scene chain ends with GameScene twice.
        Assert.EndsWith(",GameScene,GameScene", Scenes(first));
        // Substring(7) drops the seven characters of "SCORE: " before parsing. The first run's
        // score becomes the record.
        int record = int.Parse(Label(first, "ScoreLabel").Single().Substring(7));
        // The second Run shares SaveDir with the first, so Results.dat carries the record over.
        // Both results windows in this run must show it.
        var o = s.Run(Round + ToResults + "click ShareFBButton\nclick ShareTWButton\nclick ShareGooglePlusButton\n" +
            "click RestartButton\nwait 0.1\n" + Cats + ToResults);
        // A lower score keeps the record.
        Assert.True(int.Parse(Label(o, "ScoreLabel")[0].Substring(7)) < record);
        Assert.Equal(new[] { "SCORE RECORD: " + record, "SCORE RECORD: " + record }, Label(o, "ScoreRecordLabel"));
        // Each of the three share buttons opens a URL naming the record; for example, a record of
        // 42 gives "My+high+score+is+42+points".
        Assert.Equal(3, Regex.Matches(o, @"(?m)^OpenURL: \S*My\+high\+score\+is\+" + record + @"\+points").Count);
    }

    [Fact]
    public void Interstitial_ShowsEveryTimesBetweenAdvertismentFailedRounds()
    {
        using var s = new GameSession();
        const string again = "click RestartButton\nwait 0.1\n" + Cats + ToResults;
        // Splitting on "Scene: GameScene" and dropping the text before the first split gives one
        // chunk per round. The video ad is expected in the first and fourth of the four rounds
        // only.
        var rounds = s.Run(Round + ToResults + again + again + again).Split("Scene: GameScene").Skip(1).ToArray();
        Assert.Equal(4, rounds.Length);
        Assert.Equal(new[] { true, false, false, true }, rounds.Select(r => r.Contains("Ad shown: video")));
    }

    [Fact]
    public void Options_ComeBackAfterARestart_FromSfxSav()
    {
        using var s = new GameSession();
        s.Run(Start + "click OptionsButton\nwait 1\nclick MusicButton\n");
        // Turning music off writes Sfx.sav as JSON in which only MusicEnabled is false.
        Assert.Contains("\"MusicEnabled\":false,\"SoundEnabled\":true", File.ReadAllText(Path.Combine(s.SaveDir, "Sfx.sav")));
        // A second Run on the same session starts the game again and must read its options from
        // that file.
        var o = s.Run(Start + "show SoundButton\nshow MusicButton\nshow MusicAudioSource\n");
        Assert.Equal("SoundOn", Sprite(o, "SoundButton"));
        Assert.Equal("MusicOff", Sprite(o, "MusicButton"));
        // The saved "off" keeps the music from starting.
        Assert.Contains("isPlaying=False", Block(o, "MusicAudioSource"));
    }

    [Fact]
    public void Tutorial_FinishToMenuGoesToTheMenu_SkipGoesToTheGame()
    {
        using var s = new GameSession();
        var o = s.Run(Start + "click Tutorial\nwait 16\nclick ResumeTutButton\nwait 20\nclick FinishTutorialF\nwait 0.1\n" +
            "click Tutorial\nwait 0.1\nclick SkipTutButton\nwait 0.1\n");
        // FinishTutorialF returns to the menu, while SkipTutButton on the second tutorial goes on
        // to the game.
        Assert.Equal("Preload,Menu,LearnScene,Menu,LearnScene,GameScene", Scenes(o));
    }

    #endregion
}
