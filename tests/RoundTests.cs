// The game round (issue 5) played from the README's command. Birds, eggs and gifts are random: the tests read what happened.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Tests start the game in child processes and read its printouts. Quiet, Busy and LongRound keep
/// played rounds, so several tests check one round instead of replaying it.
/// </summary>
public class RoundTests
{
    /// <summary>
    /// Egg name suffixes, in the order Blocks and the pay check index them: kind k of the first
    /// three pays k + 1 eggs.
    /// </summary>
    static readonly string[] Kinds = { "normal", "x2", "x3", "gift", "faberge", "faberge_diamond" };
    /// <summary>
    /// The four perch paths. Busy shows the bird on each, and the last test takes the first three
    /// as the others.
    /// </summary>
    static readonly string[] Perches = { "LeftBranche1", "RightBranche1", "LeftBranche2", "RightBranche2" };
    const string Start = "click CatButton\nwait 1\n"; // the round loads 0.7 s after the click; a bird sits at 3.6-4.3 s
    const string Mark = "show ~\n", BC = "BrancheControll"; // Mark prints "no object ~": it splits the output into parts

    /// <summary>
    /// Each call gets its own temporary game folders, deleted on dispose. The 3 s wait goes before
    /// the caller's commands, and quit ends the typed input.
    /// </summary>
    static string Play(string commands)
    {
        using var s = new GameSession();
        return s.Run("wait 3\n" + commands + "quit\n");
    }

    /// <summary>
    /// Concatenates f(0) to f(n - 1), so Rep(2, f) is f(0) + f(1).
    /// </summary>
    static string Rep(int n, Func<int, string> f) => string.Concat(Enumerable.Range(0, n).Select(f));
    /// <summary>
    /// Part 0 is what was printed before the first Mark, and part k is what followed the kth Mark,
    /// so each part is one snapshot.
    /// </summary>
    static string[] Parts(string o) => o.Split("no object ~\n");
    static Match M(string s, string re) => Regex.Match(s, re, RegexOptions.Multiline);
    static IEnumerable<Match> All(string s, string re) => Regex.Matches(s, re, RegexOptions.Multiline);
    /// <summary>
    /// Finds a line of two spaces, the component name and a colon, then takes field=value from it,
    /// with an optional quote. The value stops at a comma, quote or newline. For "  Bird:
    /// enabled=True, _isSitting=True" it gives True for _isSitting. With no such line it gives an
    /// empty string.
    /// </summary>
    static string F(string s, string component, string field) => M(s, $"^  {component}: .*?\\b{field}=\"?([^,\"\\n]*)").Groups[1].Value;
    /// <summary>
    /// int.Parse throws on the empty string that F gives for a missing field, so a missing field
    /// fails the test.
    /// </summary>
    static int I(string s, string component, string field) => int.Parse(F(s, component, field));
    /// <summary>
    /// Invariant culture, so decimals printed with a point parse under any machine locale.
    /// </summary>
    static double D(string v) => double.Parse(v, CultureInfo.InvariantCulture);
    /// <summary>
    /// A label's text from a bare show, which prints Canvas/Name: text on one line.
    /// </summary>
    static string Label(string s, string name) => M(s, "^Canvas/" + name + ": (.*)$").Groups[1].Value;
    /// <summary>
    /// Left then right branch mass, from the BrancheControll field line.
    /// </summary>
    static (int, int) Masses(string s) => (I(s, BC, "LeftBrancheMass"), I(s, BC, "RightBrancheMass"));
    static int Total(string s) => Masses(s).Item1 + Masses(s).Item2;

    #region Jobs
    // No taps: the first bird at 4.5 s, then every 0.5 s up to 17 s.
    static readonly Lazy<string> Quiet = new(() => Play("click CatButton\nwait 4.5\nshow Bird\nshow BrancheControll\n" + Rep(6, i => $"show Egg_{Kinds[i]}\n") +
        Rep(25, _ => Mark + "wait 0.5\nclick PurchaseLiveButton\nshow BrancheControll\nshow GameManager\nshow Egg_normal\n") + "show\n"));

    [Fact]
    public void BirdsLandOnFreeBranchesWeighTheirSideLayEggsAndLeave()
    {
        // Part 0 is the snapshot 4.5 s after the click, before the first Mark. The later parts
        // follow at 0.5 s steps.
        var p = Parts(Quiet.Value);
        // The side of the perch, taken from the path of the active bird.
        var side = M(p[0], @"^BrancheControll/(Left|Right)Branche\d/Bird \(active\)").Groups[1].Value;
        Assert.Equal("True", F(p[0], "Bird", "_isSitting"));
        // One sitting bird weighs 5 on its own side and nothing on the other.
        Assert.Equal(side == "Left" ? (5, 0) : (0, 5), Masses(p[0]));
        // Exactly one egg lies under a catch point at that time.
        Assert.Single(All(p[0], @"^\w+CatCatchpoint/Egg_\w+ \(active\)"));
        // The egg hangs on the same side as the bird.
        Assert.Matches($"(?m)^{side}CatCatchpoint/Egg_", p[0]);
        // Four perches: a fifth bird needs one freed by a bird that left, taking its mass.
        Assert.True(p.Skip(1).Min(s => I(s, "GameManager", "start_eggsToChainBird")) <= 1);
        // At 5 a bird, a total above 20 would mean a fifth bird on four perches.
        Assert.All(p.Skip(1), s => Assert.True(Total(s) <= 20));
    }

    [Fact]
    public void TappingAnEggCollectsItByItsKind()
    {
        // Only one egg exists at 4.5 s, so of the six taps just one hits and a single analytics
        // line is printed.
        var o = Play("click CatButton\nwait 4.5\n" + Rep(6, i => $"tap Egg_{Kinds[i]}\n") + "show\n");
        // That line must show a pick-up count of 1.
        var tap = Assert.Single(All(o, @"^Analytics item (\w+): (\d+)$"));
        Assert.Equal("1", tap.Groups[2].Value);
        // The collected egg's analytics id selects the label and count it must show. Any other id
        // is a gift and must print its bonus line.
        Assert.Matches("(?m)" + tap.Groups[1].Value switch
        {
            "Egg_Normal" => "/EggsLable: 1$", "Egg_X2" => "/EggsLable: 2$", "Egg_X3" => "/EggsLable: 3$", "Egg_Faberge" => "/FabergeBlueEggsLable: 1$",
            "Egg_Faberge_Diamond" => "/FabergeRedEggsLable: 1$", _ => "^Gift bonusType: (Magnet|FreezeBranche|DoubleScore|DoubleEggs);",
        }, o);
    }

    [Fact]
    public void DraggingACatHangsItOnThatSideFourASideAndTappingOneDropsTheBottomOne()
    {
        // Taps the cat on the right catch point, then starts a new part showing the branch state.
        const string tap = "tap RightCatCatchpoint/Cat_1_Normal\n" + Mark + "show BrancheControll\n";
        // Part 1 follows five left drags. Part 2 follows one cat 1 and one cat 3 on the right.
        // Parts 3 and 4 follow each tap. Cat 1 weighs 5 (20 for four) and cat 3 weighs 8 (13 - 5).
        var p = Parts(Play(Start + Rep(5, _ => "drag Cat1Button left\n") + Mark + "show BrancheControll\nshow Cat_1_Normal\n" +
            "drag Cat1Button right\ndrag Cat3Button right\n" + Mark + "show BrancheControll\n" + tap + tap));
        Assert.Equal((20, 0), Masses(p[1])); // the fifth cat is not hung
        // The four hung cats on the left are cat 1.
        Assert.Matches(@"(?m)^LeftCatCatchpoint/Cat_1_Normal \(active\)", p[1]);
        // That is 5 for cat 1 plus 8 for cat 3 on the right.
        Assert.Equal((20, 13), Masses(p[2]));
        Assert.Equal((20, 5), Masses(p[3])); // the tapped cat 1 stays: cat 3 below it falls
        // The second tap drops the cat now at the bottom, cat 1, which empties the right side.
        Assert.Equal((20, 0), Masses(p[4]));
    }

    [Fact]
    public void TheBranchTiltsToTheHeavierSideLevelsBackAndFailsPast45Degrees()
    {
        // Part 1: one cat 3 on the right for 0.5 s, with both pivot points shown. Part 2: a cat 3
        // on the left to balance it, then 1 s to level out.
        var a = Parts(Play(Start + "drag Cat3Button right\nwait 0.5\n" + Mark + "show BrancheControll\nshow LeftPivotPoint\nshow RightPivotPoint\n" +
            "drag Cat3Button left\nwait 1\n" + Mark + "show BrancheControll\n"));
        // The y of a pivot's world position, read from its show line.
        double Y(string side) => D(M(a[1], $@"^BrancheControll/{side}PivotPoint \(active\) position \([-\d.]+, ([-\d.]+)").Groups[1].Value);
        // The right pivot below the left means the branch leans to the heavier right.
        Assert.True(Y("Right") < Y("Left"));
        // After balancing, the angle drops below half of what it was.
        Assert.True(D(F(a[2], BC, "AngleZ")) < D(F(a[1], BC, "AngleZ")) / 2);
        // 24 on the left outweighs two birds: it fails at 8 s, before a drop-cats bird can sit.
        var b = Parts(Play(Start + Rep(3, _ => "drag Cat3Button left\n") + "wait 8\n" + Mark + "show BrancheControll\n" +
            "drag Cat1Button right\n" + Mark + "show BrancheControll\n"));
        // The round is failed, and the branch has turned past 45 degrees.
        Assert.Equal("True", F(b[1], BC, "isFailed"));
        Assert.True(D(F(b[1], BC, "AngleZ")) > 45);
        Assert.Equal(Masses(b[1]), Masses(b[2])); // no cat on a failed round
    }

    [Fact]
    public void TheScoreTicksAndTAndYAddFabergeEggs()
    {
        // Part 1 is taken at load, part 2 one second later, and part 3 after the keys T, T and Y.
        var p = Parts(Play(Start + Mark + "show\nwait 1\n" + Mark + "show\nkey T\nkey T\nkey Y\n" + Mark + "show\n"));
        Assert.Equal(100, int.Parse(Label(p[2], "CoinsLable")) - int.Parse(Label(p[1], "CoinsLable"))); // 10 every 0.1 s
        // Two T presses give two blue Faberge eggs, and one Y gives one red.
        Assert.Equal("2", Label(p[3], "FabergeBlueEggsLable"));
        Assert.Equal("1", Label(p[3], "FabergeRedEggsLable"));
    }
    #endregion

    #region Rules
    [Fact]
    public void AnUntappedEggBreaksAfterItsTime()
    {
        // The first normal egg laid breaks first: it leaves its catch point and falls.
        Assert.Contains(All(Quiet.Value, @"^Egg_normal \(active\) position \([-\d.]+, ([-\d.]+)"), m => D(m.Groups[1].Value) < 0);
        // With no taps nothing is collected, so the label stays at 0 to the end.
        Assert.Equal("0", Label(Quiet.Value, "EggsLable"));
    }

    // 84 s with four cats a side; each part shows bonuses, branch, score, generator, perches, and each egg kind tapped thrice.
    static readonly string Perch = Rep(4, i => $"show {Perches[i]}/Bird\n");
    /// <summary>
    /// Four cat 1 on each side keep the branch level. Then come 162 parts with 0.5 s of waits each,
    /// about 81 s of play besides the taps.
    /// </summary>
    static readonly Lazy<List<(string S, double T)>> Busy = new(() =>
    {
        var o = Play(Start + Rep(4, _ => "drag Cat1Button left\ndrag Cat1Button right\n") + Rep(162, _ => Mark + "wait 0.2\n" + Perch +
            "wait 0.2\n" + Perch + "wait 0.1\n" + Perch + "click PurchaseLiveButton\nshow GameManager\nshow GameBonusMagnet\n" +
            "show BrancheControll\nshow CoinsLable\nshow BirdsGenerator\n" + Rep(4, i => $"show {Perches[i]}\nshow {Perches[i]}/Bird/DropCatsIcon\n") +
            Rep(6, i => $"show EggsLable\nshow Egg_{Kinds[i]}\n" + Rep(3, _ => $"tap Egg_{Kinds[i]}\nshow Egg_{Kinds[i]}\nshow EggsLable\n") + Perch)));
        var parts = new List<(string, double)>();
        // Game time runs at 60 frames a second. Before the first part come the click, the 60
        // frames of wait 1, and the eight drags counted as 14 frames each.
        double frames = 1 + 60 + 8 * 14; // game time in frames: a tap that finds nothing takes none
        // Part 0 is skipped: it holds only the output before the first Mark.
        foreach (var s in Parts(o).Skip(1))
        {
            // A click that found no active button took no frame, while one that found a button
            // counts one.
            int click = s.Contains("no active button") ? 0 : 1;
            // A part's time is taken at its show lines, after the three waits (0.2 + 0.2 + 0.1 s =
            // 30 frames) and the click.
            parts.Add((s, (frames + 30 + click) / 60));
            // Then the 18 taps (six kinds, three each) add a frame each, less those that found
            // nothing. A part with a click and five empty taps adds 30 + 1 + 18 - 5 = 44 frames.
            frames += 30 + click + 18 - All(s, "^nothing to tap").Count();
        }
        return parts;
    });

    /// <summary>Per egg kind: the egg (active, chains, locked) and eggs label before and after each tap.</summary>
    static List<((bool, int Chains, bool Locked)[] E, int[] L)> Blocks(string part)
    {
        // Matches each egg show (group 1 active or inactive, group 2 chainCount, group 3
        // _isBlockUse) and each eggs label text (group 4), in printed order.
        var t = Regex.Matches(part, @"^(?:\S*Egg_\w+ \((\w+)\) position.*?\n  Egg(?:Normal|X\d|Gift|Faberge\w*): [^\n]*?chainCount=(\d)[^\n]*?_isBlockUse=(\w+)" +
            @"|Canvas/EggsLable \(active\)[^\n]*\n  Text: text=""(\d+)"")", RegexOptions.Multiline | RegexOptions.Singleline);
        (bool, int, bool) E(int i) => (t[i].Groups[1].Value == "active", int.Parse(t[i].Groups[2].Value), t[i].Groups[3].Value == "True");
        int L(int i) => int.Parse(t[i].Groups[4].Value);
        // Each kind prints 8 matches: the label, the egg, then the egg and the label after each of
        // three taps. Indexes 1, 2, 4 and 6 are the egg before and after each tap, and 0, 3, 5 and
        // 7 the label.
        return Enumerable.Range(0, t.Count / 8).Select(b => (new[] { E(8 * b + 1), E(8 * b + 2), E(8 * b + 4), E(8 * b + 6) },
            new[] { L(8 * b), L(8 * b + 3), L(8 * b + 5), L(8 * b + 7) })).ToList();
    }

    /// <summary>
    /// Per gift type, the field line that shows its bonus is on, and how long the bonus lasts in
    /// seconds. Any other type is double eggs.
    /// </summary>
    static (string Flag, int Time) Bonus(string type) => type switch
    {
        "Magnet" => ("GameBonusMagnet: .*_isUsed=True", 10), "FreezeBranche" => ("BrancheControll: .*Automat=False", 15),
        "DoubleScore" => ("GameManager: .*activateDoubleScoresBooster=True", 20), _ => ("GameManager: .*activateDoubleEggsGift=True", 15),
    };
    /// <summary>
    /// Whether the part shows that bonus running.
    /// </summary>
    static bool On(string part, string type) => M(part, "^  " + Bonus(type).Flag).Success;

    [Fact]
    public void AGiftEggStartsABonusThatWorksForItsTime()
    {
        var p = Busy.Value;
        // Each gift line with its part index, leaving out the last part, which has no next part to
        // check.
        var gifts = p.SelectMany((x, i) => All(x.S, @"^Gift bonusType: (\w+);").Select(m => (i, m.Groups[1].Value))).Where(g => g.i + 1 < p.Count).ToList();
        foreach (var (i, type) in gifts)
        {
            double end = p[i].T + Bonus(type).Time; // two gifts of a kind at once: AGiftForARunningBonusRestartsItsTime
            // Skips a gift when another of its kind falls within its time plus 2 s. The gift
            // itself is counted, hence more than one.
            if (gifts.Count(g => g.Item2 == type && Math.Abs(p[g.i].T - p[i].T) < Bonus(type).Time + 2) > 1) continue;
            Assert.True(On(p[i + 1].S, type), type + " did not start");
            // Parts up to 1 s before the end must show the bonus on. The margins allow for the
            // estimated part times.
            var during = p.Skip(i + 1).TakeWhile(x => x.T < end - 1).ToList();
            Assert.All(during, x => Assert.True(On(x.S, type), type + " ended early"));
            // The first part more than 1.5 s past the end, if the round lasted that long, must
            // show the bonus off.
            var after = p.Skip(i + 1).FirstOrDefault(x => x.T > end + 1.5);
            if (after.S != null) Assert.False(On(after.S, type), type + " did not end");
            if (type == "Magnet") Assert.Contains(during, x => x.S.Contains("stealCat")); // steal cats fetch the new eggs
            // A frozen branch keeps one angle in all those parts.
            if (type == "FreezeBranche") Assert.Single(during.Select(x => F(x.S, BC, "AngleZ")).Distinct());
            for (int k = 1; type == "DoubleScore" && k < during.Count; k++) // the score rises 200 a second, not 100
                Assert.True(I(during[k].S, "Text", "text") - I(during[k - 1].S, "Text", "text") > 150 * (during[k].T - during[k - 1].T));
        }
    }

    [Fact]
    public void TheBoughtEggX2BoosterStillPaysDoubleAfterADoubleEggsGiftEnds()
    {
        // Gifts are random: rounds are played until eggs are collected 16 s after a double-eggs gift (15 s).
        for (int run = 0; run < 12; run++)
        {
            // Buys the x2 egg booster in the menu first. Then come 600 parts of 0.25 s, each
            // tapping the first four egg kinds.
            var p = Parts(Play("click menu_button_booster_egg_bonus_x2/PurchaseAlternativeButton\n" + Start + Rep(4, _ => "drag Cat1Button left\ndrag Cat1Button right\n") +
                Rep(600, _ => Mark + "wait 0.25\nclick PurchaseLiveButton\n" + Rep(4, i => $"tap Egg_{Kinds[i]}\n") + "show EggsLable\n"))).Skip(1).ToList();
            // The eggs label at the end of each part.
            var eggs = p.Select(x => I(x, "Text", "text")).ToList();
            Assert.All(eggs, x => Assert.Equal(0, x % 2)); // normal and x3 eggs pay 2 and 6
            // The first part that shows a double-eggs gift.
            int gift = p.FindIndex(x => x.Contains("Gift bonusType: DoubleEggs"));
            // 64 parts of 0.25 s make 16 s, past the gift's 15 s. The test passes once the label
            // has grown after that.
            if (gift >= 0 && gift + 64 < p.Count && eggs[^1] > eggs[gift + 64]) return;
        }
        // Reached only when none of the twelve rounds had both a double-eggs gift and a later
        // collect.
        Assert.Fail("no eggs collected after a double-eggs gift in twelve rounds");
    }

    // Rounds of 100 s, four cats a side: gift eggs are tapped, the others time out; each part shows the bonuses and each side's eggs.
    static readonly List<List<(string S, double T)>> Long = new();
    /// <summary>
    /// Rounds are played only when a test asks for a new index, and they are kept in Long, so both
    /// tests reuse the same rounds.
    /// </summary>
    static List<(string S, double T)> LongRound(int k)
    {
        while (Long.Count <= k)
        {
            // 400 parts of 0.25 s. Gift eggs are tapped, and every egg kind on both catch points
            // is shown.
            var o = Play(Start + Rep(4, _ => "drag Cat1Button left\ndrag Cat1Button right\n") + Rep(400, _ => Mark + "wait 0.25\nclick PurchaseLiveButton\n" +
                "tap Egg_gift\nshow GameManager\nshow GameBonusMagnet\nshow BrancheControll\nshow Egg_normal/egg-flash\n" +
                Rep(12, i => $"show {(i < 6 ? "Left" : "Right")}CatCatchpoint/Egg_{Kinds[i % 6]}\n")));
            double frames = 0;
            // Each part adds 17 frames (15 for wait 0.25, one for the click and one for the tap),
            // less one for each command that did nothing. The time is the one at the end of the
            // part.
            Long.Add(Parts(o).Skip(1).Select(s => (s, (frames += 17 - All(s, "^no active button|^nothing to tap").Count()) / 60)).ToList());
        }
        return Long[k];
    }

    /// <summary>
    /// Each active egg under a catch point: its path, its x as printed, its y, and the chainCount
    /// from its own egg component line.
    /// </summary>
    static List<(string Path, string X, double Y, int Chains)> Eggs(string part) =>
        All(part, @"^(\w+/Egg_\w+) \(active\) position \(([-\d.]+), ([-\d.]+).*\n(?:  .*\n)*?  Egg\w*: [^\n]*?chainCount=(\d)")
            .Select(m => (m.Groups[1].Value, m.Groups[2].Value, D(m.Groups[3].Value), int.Parse(m.Groups[4].Value))).ToList();

    [Fact]
    public void AGiftForARunningBonusRestartsItsTime()
    {
        // Tries up to sixteen rounds. The test passes at the first round that holds a usable gift.
        for (int k = 0; k < 16; k++)
        {
            var p = LongRound(k);
            var gifts = p.SelectMany((x, i) => All(x.S, @"^Gift bonusType: (\w+);").Select(m => (i, Type: m.Groups[1].Value))).ToList();
            // A magnet, freeze or double-score gift while that bonus is on, and in its time no gift of its kind and no fail (the save-me window shows).
            var again = gifts.Where(g => g.Type != "DoubleEggs" && g.i > 0 && On(p[g.i - 1].S, g.Type) && p[^1].T > p[g.i].T + Bonus(g.Type).Time + 2 &&
                !gifts.Any(h => h.Type == g.Type && h.i > g.i && p[h.i].T < p[g.i].T + Bonus(g.Type).Time + 2) &&
                p.Skip(g.i).TakeWhile(x => x.T < p[g.i].T + Bonus(g.Type).Time + 2).All(x => x.S.Contains("no active button"))).ToList();
            foreach (var (i, type) in again)
            {
                double end = p[i].T + Bonus(type).Time;
                // A gift for a running bonus must keep that bonus on until 1 s before the new end.
                Assert.All(p.Skip(i).TakeWhile(x => x.T < end - 1), x => Assert.True(On(x.S, type), type + " ended before its restarted time"));
                // More than 1.5 s past the new end, the bonus is off.
                Assert.False(On(p.First(x => x.T > end + 1.5).S, type), type + " did not end");
            }
            // One round with such a gift is enough.
            if (again.Count > 0) return;
        }
        Assert.Fail("no gift for a running bonus in sixteen rounds");
    }

    [Fact]
    public void ASpecialEggThatTimesOutLeavesANormalEggWithItsChains()
    {
        for (int k = 0; k < 16; k++)
        {
            var p = LongRound(k);
            // Set when a replaced special egg had chains, so chains were really carried over.
            bool chained = false;
            for (int i = 1; i < p.Count; i++)
            {
                // The new normal egg: a flashing normal egg, on a perch with no flash a part before, where a special egg was
                // and is no more; the chained bird still there.
                const string flashes = @"^\w+/Egg_normal/egg-flash \(active\) position \(([-\d.]+), ([-\d.]+)";
                var flash = M(p[i].S, flashes);
                // Skips parts with no flash, with a flash at the same x one part before, or with
                // no chained bird in both parts.
                if (!flash.Success || M(p[i - 1].S, flashes).Groups[1].Value == flash.Groups[1].Value ||
                    F(p[i - 1].S, "GameManager", "chainBirdActive") != "True" || F(p[i].S, "GameManager", "chainBirdActive") != "True") continue;
                // Same printed x, and y within 0.25 of the flash.
                bool At((string Path, string X, double Y, int) e) => e.X == flash.Groups[1].Value && Math.Abs(e.Y - D(flash.Groups[2].Value)) < 0.25;
                // The special egg at that spot one part before.
                var was = Eggs(p[i - 1].S).Where(e => At(e) && !e.Path.EndsWith("Egg_normal")).ToList();
                var now = Eggs(p[i].S).Where(e => At(e) && e.Path.EndsWith("Egg_normal")).ToList();
                // Needs exactly one of each, and the special egg gone from its old path at that x.
                if (was.Count != 1 || now.Count != 1 || Eggs(p[i].S).Any(e => e.Path == was[0].Path && e.X == was[0].X)) continue;
                // The new normal egg keeps the special egg's chain count.
                Assert.Equal(was[0].Chains, now[0].Chains);
                chained |= was[0].Chains > 0;
            }
            if (chained) return;
        }
        Assert.Fail("no chained special egg timed out in sixteen rounds");
    }

    [Fact]
    public void AChainedBirdChainsEggsEachChainTakesATapAndItsChainsGoWithIt()
    {
        var p = Busy.Value;
        // Whether the chain bird is active in part i.
        bool Chained(int i) => F(p[i].S, "GameManager", "chainBirdActive") == "True";
        Assert.Contains(Enumerable.Range(0, p.Count), Chained);
        // Some egg has 2 chains, then 1, then 0, and is locked after the third tap, while the
        // label stays unchanged through the two chain taps. So each chain takes a tap that pays
        // nothing.
        Assert.Contains(p.SelectMany(x => Blocks(x.S)), b => b.E[0] == (true, 2, false) && b.E[1] == (true, 1, false) &&
            b.E[2] == (true, 0, false) && b.E[3].Locked && b.L[1] == b.L[0] && b.L[2] == b.L[0]);
        // With no chain bird in a part or the next, no egg seen before its taps has chains.
        for (int i = 0; i + 1 < p.Count; i++)
            if (!Chained(i) && !Chained(i + 1)) Assert.All(Blocks(p[i].S), b => Assert.Equal(0, b.E[0].Chains));
    }

    [Fact]
    public void EveryEggCanBeCollectedPaysItsKindTwiceUnderDoubleEggsAndPickUpsAreCountedPerId()
    {
        var p = Busy.Value;
        // The kind index, the eggs expected for one collect, and how much the label rose.
        var pays = new List<(int Kind, int Want, int Got)>();
        for (int i = 0; i + 1 < p.Count; i++)
        {
            // Steal cats take, pay and drop eggs too, a while after the magnet.
            if (p.Skip(i - 12).Take(14).Any(x => On(x.S, "Magnet"))) continue;
            Assert.DoesNotMatch(@"(?m)^Egg_\w+ \(active\)", p[i].S); // no egg is left to break and fall, pooled copies too
            // Whether double eggs is on. Parts where this changes by the next part are skipped.
            bool twice = On(p[i].S, "DoubleEggs");
            if (twice != On(p[i + 1].S, "DoubleEggs")) continue;
            // Only the first three kinds pay into the eggs label. Kind k pays k + 1, doubled under
            // double eggs, so an x3 egg gives 6. A tap counts when the egg was active, unchained
            // and unlocked before it and locked after it.
            foreach (var (b, k) in Blocks(p[i].S).Take(3).Select((b, k) => (b, k)))
                for (int t = 0; t < 3; t++)
                    if (b.E[t] == (true, 0, false) && b.E[t + 1].Locked) pays.Add((k, (k + 1) * (twice ? 2 : 1), b.L[t + 1] - b.L[t]));
        }
        // Every collect paid what its kind should.
        Assert.All(pays, x => Assert.Equal(x.Want, x.Got));
        // At least one normal egg collect was checked.
        Assert.Contains(pays, x => x.Kind == 0);
        // For each item id, the analytics counts run 1, 2, 3 and on, in order across the round.
        foreach (var id in p.SelectMany(x => All(x.S, @"^Analytics item (\w+): (\d+)$")).GroupBy(m => m.Groups[1].Value))
            Assert.Equal(Enumerable.Range(1, id.Count()), id.Select(m => int.Parse(m.Groups[2].Value)));
    }

    [Fact]
    public void ADropCatsBirdDropsTheHangingCats()
    {
        var p = Busy.Value;
        // The first part with a drop-cats bird's icon enabled.
        int drop = p.FindIndex(x => Regex.IsMatch(x.S, @"/Bird/DropCatsIcon \(active\).*\n  SpriteRenderer: enabled=True"));
        // The check ends at the drop, at the first part where a button turned active, or at the
        // end. Indexes not found are -1 and are left out.
        int end = new[] { drop, p.FindIndex(x => !x.S.Contains("no active button")), p.Count }.Where(x => x >= 0).Min(); // or a reset
        Assert.All(p.Take(end), x => Assert.True(Total(x.S) >= 40)); // the eight cats stay till then
        // If the drop came first, the total mass falls to at most 20 within 4 s.
        if (drop == end) Assert.Contains(p.Skip(drop).TakeWhile(x => x.T < p[drop].T + 4), x => Total(x.S) <= 20);
    }

    [Fact]
    public void TheSpawnRateStepsUpAt15_35And80Seconds()
    {
        var p = Busy.Value;
        // The five generator fields of part i, joined by commas.
        string Step(int i) => string.Join(",", "MinRandSpawnTime MaxRandSpawnTime MinSitTime MaxSitTime isMaxLevel".Split(' ').Select(f => F(p[i].S, "BirdsGenerator", f)));
        // Part 0 and each part where those fields change.
        var steps = Enumerable.Range(0, p.Count).Where(i => i == 0 || Step(i) != Step(i - 1)).ToList();
        // Four levels in order, the last with isMaxLevel True.
        Assert.Equal(new[] { "2,4,4,7,False", "3,3,3,8,False", "2,2,3,9,False", "3,3,3,9,True" }, steps.Select(Step));
        // Each change comes within 1.5 s after 15.7, 35.7 and 80.7 s of part time: the step times
        // plus the 0.7 s load.
        Assert.All(steps.Skip(1).Zip(new[] { 15.7, 35.7, 80.7 }), x => Assert.InRange(p[x.First].T, x.Second, x.Second + 1.5));
    }

    [Fact]
    public void TheLastSpawnPointAndTheLastBranchAreChosenToo()
    {
        var p = Busy.Value;
        // A bird near SpawnPoint4 (4, 3.5) on its way in; RightBranche2 (last before 80 s) taken while another stayed free.
        Assert.Contains(p.SelectMany(x => All(x.S, @"^BrancheControll/\w+/Bird \(active\) position \(([-\d.]+), ([-\d.]+).*\n(?:  .*\n)*?  Bird: .*_isSitting=False")),
            m => D(m.Groups[1].Value) > 3 && D(m.Groups[2].Value) < 4);
        // A perch prints as inactive while it is free.
        bool Free(int i, string perch) => M(p[i].S, $@"^BrancheControll/{perch} \((\w+)\)").Groups[1].Value == "inactive";
        // RightBranche2 goes from free to taken before 80 s, while one of the first three perches
        // stays free across both parts.
        Assert.Contains(Enumerable.Range(1, p.Count - 1).Where(i => p[i].T < 80), i => Free(i - 1, "RightBranche2") && !Free(i, "RightBranche2") &&
            Perches.Take(3).Any(x => Free(i - 1, x) && Free(i, x)));
    }
    #endregion
}
