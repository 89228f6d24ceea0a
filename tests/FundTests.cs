/*
 * Drives the window opened as 基金 (JiJin). One test gets its offer list from a scripted reply,
 * calls GouMai1, and checks the key that was sent and the later BuyDown reply. The other feeds
 * offers straight through UpdateAfWindow and checks the multiples and limit texts at once, without
 * waiting.
 */
using UnityEngine;
using Xunit;

public class FundTests
{
    [Fact]
    public void FundWindowShowsOffersAndBuySendsKey()
    {
        Scripts.Load(Scripts.Connect + "\n" +
            "on IconTalk\tfoundation\t\t100\nwindow\t基金\t\tSetDate\tE_100_250_jj1_100#E_500_1500_jj2#D_1000_4000_jj3?\n\n" +
            "on IconTalk\tfoundation\t\tjj1\nwindow\t基金\t\tBuyDown\tjj1?\n");
        Assert.True(Scene.Enter());
        JiJin win = Scene.Open<JiJin>("基金", 9);
        Assert.True(Scene.StepUntil(() => win.mLab[0].text != ""));
        Assert.Equal("2倍", win.mLab[2].text);
        Assert.True(win.D[2].activeSelf);
        win.gameObject.SendMessage("GouMai1", null);
        Assert.True(Scene.Received("IconTalk\tfoundation\t\tjj1"));
        Assert.True(Scene.StepUntil(() => win.D[0].activeSelf));
    }

    [Fact]
    public void FundOfferStateRatioAndLimitText()
    {
        Scripts.Load(Scripts.Connect);
        Assert.True(Scene.Enter());
        JiJin win = Scene.Open<JiJin>("基金", 9);
        Scene.UI.UpdateAfWindow("基金", "", "SetDate", "D_300_1000_a_50#E_200_500_b#E_1_2?");
        Assert.True(win.D[0].activeSelf && !win.E[0].activeSelf);
        Assert.True(win.E[1].activeSelf && !win.D[1].activeSelf);
        // The expected multiples match the second number over the first with the fraction dropped:
        // 1000/300 shows 3倍 and 500/200 shows 2倍.
        Assert.Equal("3倍", win.mLab[2].text);
        Assert.Equal("2倍", win.mLab[5].text);
        // Only the first offer has a fifth field, 50, and it shows up in limit0, while limit1
        // stays empty.
        Assert.Equal("累计充值50元", win.transform.FindChild("limit0").GetComponent<UILabel>().text);
        Assert.Equal("", win.transform.FindChild("limit1").GetComponent<UILabel>().text);
        // Concatenating checks both at once, since the sum is empty only if each part is empty.
        Assert.Equal("", win.mLab[6].text + win.BTMsg[2]);
    }
}
