// The store (issue 4): balances, boosters, costumes, the shop and their saves, played through the game.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameSession;

/// <summary>
/// Each test runs a script in its own GameSession. The shop window's anchoredPosition, not its
/// active flag, shows whether the shop is open.
/// </summary>
public class StoreTests
{
    const string Start = "wait 3\n";
    const string Shop = "ShopWindow/ContentContainer";
    /// <summary>
    /// When closed, the shop panel sits 1280 units below its open position at the origin. The tests
    /// match these exact strings in its listings.
    /// </summary>
    const string Hidden = "anchoredPosition (0.0, -1280.0)", Shown = "anchoredPosition (0.0, 0.0)";

    #region Jobs

    [Fact]
    public void CurrencyPanel_ShowsBalances_AndItsButtonOpensTheShop()
    {
        using var s = new GameSession();
        var o = s.Run(Start + "show EggsCountLable\nshow FishesCountLable\nshow " + Shop +
                      "\nclick CurrencyPanel/ShopButton\nwait 1\nshow " + Shop + "\n");
        // A fresh save starts with 300 eggs and 10 fish.
        Assert.Equal("300", Text(o, "EggsCountLable"));
        Assert.Equal("10", Text(o, "FishesCountLable"));
        Assert.Contains(Hidden, Block(o, Shop, 0));
        Assert.Contains(Shown, Block(o, Shop, 1));
    }

    [Fact]
    public void Boosters_BoughtBoosterChangesTheNextGame_AndIsResetAfterIt()
    {
        using var s = new GameSession();
        // Three boosters are bought, the balances are read, and one round is played. The boosters'
        // effects are read early in the round, and the checks are read again in the menu
        // afterwards.
        var o = s.Run(Start +
            "click menu_button_booster_egg_bonus_x2/PurchaseAlternativeButton\n" +
            "click menu_button_booster_strength/PurchaseAlternativeButton\n" +
            "click menu_button_booster_magnet/PurchaseAlternativeButton\n" +
            "show menu_button_booster_egg_bonus_x2/CheckImage\nshow EggsCountLable\nshow FishesCountLable\n" +
            "click CatButton\nwait 2\nshow GameManager\nshow BrancheControll\nshow GameBonusMagnet\n" +
            // Heavy cats hung on one side (again, as birds may drop them) tip the branch past 45 degrees;
            // save-me counts down, then results.
            string.Concat(Enumerable.Repeat("drag Cat3Button left\nwait 3\n", 6)) + "wait 12\nclick GoToMenuButton\nwait 1\n" +
            "show menu_button_booster_egg_bonus_x2/CheckImage\nshow menu_button_booster_strength/CheckImage\n");
        Assert.Contains("(active)", Block(o, "menu_button_booster_egg_bonus_x2/CheckImage", 0));
        // Egg bonus x2 costs 100 eggs and magnet costs 150, as the Rules test shows, so 300 - 100
        // - 150 = 50. The fish drop, 10 - 5 = 5, matches strength's price in
        // Restart_KeepsBalancesAndPurchases.
        Assert.Equal("50", Text(o, "EggsCountLable"));
        Assert.Equal("5", Text(o, "FishesCountLable"));
        Assert.Contains("activateDoubleEggsBonus=True", Block(o, "GameManager"));
        Assert.Contains("AngleVelocity=0.021,", Block(o, "BrancheControll"));   // 0.03 less 30 %
        Assert.Contains("_activeTime=15", Block(o, "GameBonusMagnet"));         // 10 s plus 50 %
        // After one round the bought boosters show unchecked again.
        Assert.Contains("(inactive)", Block(o, "menu_button_booster_egg_bonus_x2/CheckImage", 1));
        Assert.Contains("(inactive)", Block(o, "menu_button_booster_strength/CheckImage"));
    }

    [Fact]
    public void Costumes_BoughtAndSelectedCostume_IsSavedAndUsedByTheNextGame()
    {
        using var s = new GameSession();
        var o = s.Run(Start + "click CostumesButton\nwait 1\n" +
            "click Cat_1_Pirate/PurchaseMoneyButton\nclick Cat_1_Pirate/FrameItemSelectedButton\n" +
            "click Cat_2_Pirate/FrameItemSelectedButton\n" +   // not bought: it can't be selected
            "show EggsCountLable\nclick CostumesWindow/ContentContainer/BackButton\nwait 1\n" +
            "click CatButton\nwait 2\nshow Cat1Button\nshow Cat2Button\ndrag Cat1Button left\nshow Cat_1_Pirate\n");
        // The pirate costume takes 300 - 50 = 250 eggs.
        Assert.Equal("50", Text(o, "EggsCountLable"));
        Assert.True(File.Exists(Path.Combine(s.SaveDir, "SelCostumes.sav")));
        Assert.True(File.Exists(Path.Combine(s.SaveDir, "Store.sav")));
        // Cat1 uses the selected pirate. Cat2 keeps its normal costume because the unbought pirate
        // could not be selected.
        Assert.Contains("SelectedCatID=\"Cat_1_Pirate\"", Block(o, "Cat1Button"));
        Assert.Contains("SelectedCatID=\"Cat_2_Normal\"", Block(o, "Cat2Button"));
        // Dragging Cat1 left puts the pirate costume's object under the left catch point.
        Assert.Contains("LeftCatCatchpoint/Cat_1_Pirate (active)", Block(o, "Cat_1_Pirate"));
    }

    [Fact]
    public void Shop_ListsMoneyProducts_RefusesUnpaidPurchase_AndAdsItemGrantsEggs()
    {
        using var s = new GameSession();
        var o = s.Run(Start + "click CurrencyPanel/ShopButton\nwait 1\nshow\n" +
            "click shop_fish_50/PurchaseButton\nclick AdsItem/GetButton\nshow FishesCountLable\nshow EggsCountLable\n");
        // The search starts from the last match each time, so the entries must appear in this
        // order: egg products, the Fish header, then fish products.
        int at = 0;
        foreach (var entry in new[] { "shop_eggs_1000/", "shop_eggs_5000/", "LabelHeader(Clone): Fish", "shop_fish_50/", "shop_fish_250/" })
        {
            int next = o.IndexOf("/ShopContent/" + entry, at);
            Assert.True(next >= 0, entry + " missing or out of order");
            at = next;
        }
        // The unpaid purchase is declined and the fish stay at 10. The ads item adds 50 eggs,
        // taking 300 to 350.
        Assert.Contains("Purchase failed: shop_fish_50 (PaymentDeclined)", o);
        Assert.Equal("10", Text(o, "FishesCountLable"));
        Assert.Equal("350", Text(o, "EggsCountLable"));
    }

    [Fact]
    public void Restart_KeepsBalancesAndPurchases()
    {
        using var s = new GameSession();
        // The first run buys strength for 5 fish and the pirate for 250 eggs, then quits. The
        // second Run must load both from SaveDir.
        s.Run(Start + "click menu_button_booster_strength/PurchaseAlternativeButton\n" +
              "click CostumesButton\nwait 1\nclick Cat_1_Pirate/PurchaseMoneyButton\nquit\n");
        var o = s.Run(Start + "show EggsCountLable\nshow FishesCountLable\nshow menu_button_booster_strength/CheckImage\n" +
                      "show Cat_1_Pirate/PurchaseMoneyButton\nshow Cat_1_Pirate/FrameItemSelectedButton\n");
        Assert.Equal("50", Text(o, "EggsCountLable"));
        Assert.Equal("5", Text(o, "FishesCountLable"));
        Assert.Contains("(active)", Block(o, "menu_button_booster_strength/CheckImage"));
        // A bought costume hides its purchase button, and its frame shows it as selected.
        Assert.Contains("(inactive)", Block(o, "Cat_1_Pirate/PurchaseMoneyButton"));
        Assert.Contains("sprite FrameSelected", Block(o, "Cat_1_Pirate/FrameItemSelectedButton"));
    }

    #endregion

    #region Rules

    [Fact]
    public void Boosters_ExactBalanceBuys_BoughtIsNotChargedTwice_TooLittleOpensTheShopAndChargesNothing()
    {
        using var s = new GameSession();
        var o = s.Run(Start +
            "click menu_button_booster_egg_bonus_x2/PurchaseAlternativeButton\n" +     // 300 -> 200
            "click menu_button_booster_egg_bonus_x2/PurchaseAlternativeButton\n" +     // bought: no charge
            "click menu_button_booster_double_score/PurchaseAlternativeButton\n" +     // costs 200: -> 0
            "show EggsCountLable\nshow " + Shop + "\n" +
            "click menu_button_booster_magnet/PurchaseAlternativeButton\nwait 1\n" +   // costs 150, have 0
            "show " + Shop + "\nshow EggsCountLable\n" +
            "show menu_button_booster_double_score/CheckImage\nshow menu_button_booster_magnet/CheckImage\n");
        // Reading 0 is taken before the magnet attempt and reading 1 after it. Both are 0, so the
        // refused attempt charged nothing and opened the shop.
        Assert.Equal("0", Text(o, "EggsCountLable", 0));
        Assert.Contains("(active)", Block(o, "menu_button_booster_double_score/CheckImage"));
        Assert.Contains(Hidden, Block(o, Shop, 0));
        Assert.Contains(Shown, Block(o, Shop, 1));
        Assert.Equal("0", Text(o, "EggsCountLable", 1));
        Assert.Contains("(inactive)", Block(o, "menu_button_booster_magnet/CheckImage"));
    }

    #endregion
}
