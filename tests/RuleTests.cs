using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static JobTests;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void MiscSortsHighestScoreFirstRollsChancesAndMeasuresAngles()
    {
        var host = Start();
        Frame();
        var players = AIs(host);
        var scores = new[] { 30, 100, 0, 100, 70, 10, 250, 30, 5 };
        for (var i = 0; i < players.Length; i++) players[i].score = scores[i];
        MISC.HeapSort(players);
        // The scores hold duplicates (100, 30) and a zero, so the order must be fully descending.
        Assert.Equal(scores.OrderByDescending(s => s), players.Select(p => p.score));

        var rolls = Enumerable.Range(0, 200).ToArray();
        Assert.DoesNotContain(rolls, _ => MISC.Chance(0));
        Assert.All(rolls, _ => Assert.True(MISC.Chance(100)));
        Assert.Equal(0f, MISC.CalculationAngle(new Vector2(0, 1)));
        Assert.Equal(90f, MISC.CalculationAngle(new Vector2(1, 0)));
        Assert.Equal(-90f, MISC.CalculationAngle(new Vector2(-1, 0)));
    }

    [Fact]
    public void RandomNamesStartWithACapitalWhereTheLetterIsLowercaseAscii()
    {
        Start();
        for (var i = 0; i < 300; i++)
        {
            var name = TextHolder.GetRandomName();
            Assert.False(name[0] >= 'a' && name[0] <= 'z');
            // A name may also match its list entry with the first letter lowercased; adding 32
            // maps uppercase ASCII to lowercase, e.g. 'A' (65) to 'a' (97).
            Assert.Contains(TextHolder.nameLines, n => n == name || n == (char)(name[0] + 32) + name.Substring(1));
        }
    }

    [Fact]
    public void SkinButtonsStopAtBothEndsOfEachRange()
    {
        var s = Start().skinSelector;
        s.ButtonMarvel();
        Assert.Equal(13, s.currentIndex);
        s.ButtonMarvelLeft();
        Assert.Equal(13, s.currentIndex);
        s.SetView(19);
        s.ButtonMarvelRight();
        Assert.Equal(19, s.currentIndex);
        s.SetView(0);
        s.ButtonColorLeft();
        Assert.Equal(0, s.currentIndex);
        s.SetView(12);
        s.ButtonColorRight();
        Assert.Equal(12, s.currentIndex);
        s.ButtonMarvelRight();
        Assert.Equal(14, s.currentIndex);
        s.SetView(23);
        Assert.Equal(new Vector2(2000, 70), s.selector.rectTransform.anchoredPosition);
    }

    [Fact]
    public void EnergyIsClampedToItsMaximumAndSprintingIsBlockedWhileSlowed()
    {
        Start("play Ann");
        var player = GameControl.player;
        player.AddSprintEnergy(20);
        Assert.Equal(player.maxSprintEnergy, player.GetCurrentEnergy());

        Frame();
        player.DoSlowEffect();
        player.Sprinting(Time.deltaTime);
        Assert.Equal(player.maxSprintEnergy, player.GetCurrentEnergy());
        Assert.Equal(4f, player.GetCurrentSpeed());

        // Forty frames later sprinting is no longer blocked, so energy drops and speed goes above
        // 4.
        for (var i = 0; i < 40; i++) Frame();
        player.Sprinting(Time.deltaTime);
        Assert.True(player.GetCurrentEnergy() < player.maxSprintEnergy);
        Assert.True(player.GetCurrentSpeed() > 4f);
    }

    [Fact]
    public void AIPicksTheClosestEnemyInRange()
    {
        var host = Start();
        Frame();
        var ais = AIs(host);
        // Every AI past the first three is moved far off, so only those three can be candidates.
        for (var i = 3; i < ais.Length; i++) ais[i].transform.position = new Vector3(18, 13);
        ais[0].transform.position = new Vector3(-15, -10);
        ais[1].transform.position = new Vector3(-15, -4);
        // Against ais[0] at (-15,-10), ais[2] is 3 units away and ais[1] is 6, so ais[2] is the
        // closest.
        ais[2].transform.position = new Vector3(-12, -10);
        Frame();
        Frame();
        var target = typeof(AIControl).GetField("targetObject", BindingFlags.Instance | BindingFlags.NonPublic);
        // The target is read on a frame count that is a multiple of three.
        Assert.Equal(0, Time.frameCount % 3);
        Assert.Same(ais[2], target.GetValue(ais[0].GetComponent<AIControl>()));
    }

    [Fact]
    public void Top5SkipsDestroyedSlotsListsNoOneTwiceAndHoldsFewerThanFive()
    {
        Assert.Empty(Start().gameControl.GetTop5());

        var host = Start("wait 0.5");
        var group = host.gameControl.playerGroup;
        Object.Destroy(group[1].gameObject);
        Frame();
        var top = host.gameControl.GetTop5();
        // Slot 1 is destroyed, so the next live entry fills the fifth place.
        Assert.Equal(new[] { 0, 2, 3, 4, 5 }.Select(i => group[i].name), top.Select(t => t.name));

        for (var i = 3; i < group.Length; i++) Object.Destroy(group[i].gameObject);
        Frame();
        // With only two players left, the list holds two entries and is not padded.
        Assert.Equal(new[] { group[0].name, group[2].name }, host.gameControl.GetTop5().Select(t => t.name));
    }
}
