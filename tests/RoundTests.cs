/*
 * Checks round rules set through the base's fields, passed as "name=value" strings to Scene.Load
 * or Scene.Start. The tests cover which fields reach GameInfo, carrying to the base, picking up by
 * held button, stunning throws, winning by points or by time, the leader's highlight, pause, and
 * rematch or menu afterwards. Tests move players and items by setting positions, or add points
 * through PlayerController methods, and then read the screen printed by the next wait.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
    /// <summary>
    /// Skips the DerCollectible, which is the crumball returned by Scene.Crumball.
    /// </summary>
    static Collectible ACollectible => Object.FindObjectsOfType<Collectible>().First(c => !(c is DerCollectible));

    [Fact]
    public void TheBasesFieldsReachGameInfoAndTheBaseIsOffInEveryModeButBase()
    {
        string timeAttack = Scene.Load(false, "gameMode=TimeAttack", "collectiblesToWin=3", "buttonToPickUp=true", "loseThrownCollectibesMode=Always");
        Assert.Equal(GameInfo.GameMode.TimeAttack, GameInfo.gameMode);
        Assert.Equal(3, GameInfo.collectiblesToWin);
        Assert.True(GameInfo.buttonToPickUp);
        Assert.Equal(GameInfo.LoseThrownCollectibesMode.Always, GameInfo.loseThrownCollectibesMode);
        // Outside mode Base the base is not printed with a position, and its collider is off.
        Assert.DoesNotContain("Base (", timeAttack);
        Assert.False(Scene.Find<BoxCollider>("Base").enabled);

        Assert.Contains("Base (0.00, 0.00, 9.00) Base", Scene.Load(false, "gameMode=Base"));
        Assert.True(Scene.Find<BoxCollider>("Base").enabled);
    }

    [Fact]
    public void InModeBaseCollectiblesAreCarriedToTheBaseAndStoredThere()
    {
        Scene.Start(1);
        var player = Scene.Player(1);
        ACollectible.transform.position = player.transform.position;
        Assert.Contains("Score1: \"Player 1: 0%\"", Scene.Run("wait 0.1"));
        // Touching a collectible makes the player carry it, but carrying alone does not score.
        Assert.Equal(1, player.getCollectedCollectibles());

        player.transform.position = new Vector3(0, 0.5f, 9);
        // Standing on the base at (0, 0, 9) turns the carried collectible into a stored point.
        // Against the 8 points the start screen announces, one point shows as 12%.
        Assert.Contains("Score1: \"Player 1: 12%\"", Scene.Run("wait 0.1"));
        Assert.Equal(0, player.getCollectedCollectibles());
    }

    [Fact]
    public void WithThePickUpButtonOnlyAHeldButtonPicksUpAndOutsideModeBaseItScoresAtOnce()
    {
        Scene.Start(new[] { "gameMode=DerModus", "buttonToPickUp=true" }, 1);
        var player = Scene.Player(1);
        var collectible = ACollectible;
        collectible.transform.position = player.transform.position;
        Scene.Run("wait 0.1");
        // Without the button held, touching leaves the collectible in place; a destroyed object
        // would test false.
        Assert.True(collectible);

        collectible.transform.position = Vector3.zero;
        // The collectible is moved off the player and only brought back once PickUp0 is held, so
        // the touch happens with the button down.
        Scene.Run("wait 0.1", "hold PickUp0");
        collectible.transform.position = player.transform.position;
        Assert.Contains("Score1: \"Player 1: 12%\"", Scene.Run("wait 0.1"));
        // Outside mode Base the pickup scores at once and the collectible is destroyed.
        Assert.False(collectible);
    }

    [Theory]
    [InlineData("OnHit", false)]
    [InlineData("Never", true)]
    public void AThrownCollectibleStunsThePlayerItHitsAndTheModeDecidesWhetherItIsLost(string mode, bool kept)
    {
        Scene.Start(new[] { "throwMeansStun=true", "loseThrownCollectibesMode=" + mode }, 1, 2);
        var thrower = Scene.Player(1);
        var target = Scene.Player(2).transform;
        // Puts the thrower on the target's row, halfway between player 1's start at x = -4 and the
        // target's x = 4.
        thrower.transform.position = new Vector3(0, 0.5f, -4);
        thrower.LookAt(target.position);
        thrower.addCollectibles(1);
        Assert.Contains("GotHit", Scene.Run("wait 0.1", "press Throw0", "wait 0.7"));
        Assert.Equal(0, thrower.getCollectedCollectibles());
        Scene.Run("axis Horizontal1 -1", "wait 0.5");
        // A stunned target does not move under the left input, so its x stays 4 to one decimal
        // place.
        Assert.Equal(4, target.position.x, 1);
        // "Never" keeps the thrown Collectible(Clone) in the scene, while "OnHit" removes it.
        Assert.Equal(kept, Object.FindObjectsOfType<Collectible>().Any(c => c.name == "Collectible(Clone)"));
    }

    [Fact]
    public void ReachingThePointsToWinShowsTheWinnerTheRankingAndPlaysTheWinnersSound()
    {
        Scene.Start(new[] { "collectiblesToWin=1" }, 1, 3);
        Scene.Crumball.transform.position = Scene.Player(3).transform.position;
        string end = Scene.Run("wait 1.2");
        Assert.Contains("Winner: \"Player 3 wins!\"", end);
        // The winner ranks first, then the other playing player, then the absent players 2 and 4
        // in number order.
        Assert.Contains("Rank1: image Player3Rank\nRank2: image Player1Rank\nRank3: image Player2Rank\nRank4: image Player4Rank", end);
        Assert.Contains("Win3", end);
        Assert.DoesNotContain("Score1:", end);
    }

    [Fact]
    public void TimeAttackCountsDownFromTimePerRoundOnlyInARoundAndTheMostPointsWin()
    {
        Scene.Load(false, "gameMode=TimeAttack", "timePerRound=2");
        Scene.Run("wait 3");
        // The timer does not run in the menu, so after 3 s it still reads timePerRound.
        Assert.Equal(2, GameInfo.timeLeft);

        Assert.Contains("Time: \"Time: 2\"", Scene.Run("toggle Player1 on", "toggle Player2 on", "click Play", "wait 3.02"));
        Scene.Player(2).addStoredCollectibles(1);
        Assert.Contains("Time: \"Time: 1\"", Scene.Run("wait 1.2"));
        // About 2.3 s into the round time runs out, and player 2, holding the only point, wins.
        Assert.Contains("Winner: \"Player 2 wins!\"", Scene.Run("wait 1.1"));

        string rematch = Scene.Run("click Rematch", "wait 4.2");
        // After Rematch the timer starts over from 2, so a second after the start screen it shows
        // 1.
        Assert.Contains("Time: \"Time: 1\"", rematch);
        Assert.DoesNotContain("Winner", rematch);
        Scene.Run("press Pause", "wait 0.1", "click Menu", "wait 3");
        // Going back to the menu resets the time left to timePerRound.
        Assert.Equal(2, GameInfo.timeLeft);
    }

    [Fact]
    public void TheLeadingPlayersHighlightersAndParticlesAreOn()
    {
        Scene.Start(1, 2);
        Assert.DoesNotContain("Leading", Scene.Run("wait 0.1"));
        Scene.Player(2).addStoredCollectibles(1);
        string second = Scene.Run("wait 0.1");
        // With one point, player 2 leads; the highlighter sits above player 2's spot at (4, 2.1,
        // -4).
        Assert.Contains("Leading2 (0.00, 0.00, 0.00) particles", second);
        Assert.Contains("LeadingHighlighter (4.00, 2.10, -4.00)", second);
        Assert.DoesNotContain("Leading1", second);

        // Two points let player 1 overtake, so the highlight moves to player 1.
        Scene.Player(1).addStoredCollectibles(2);
        string first = Scene.Run("wait 0.1");
        Assert.Contains("Leading1", first);
        Assert.DoesNotContain("Leading2", first);
    }

    [Fact]
    public void PauseFreezesTheRoundUntilResumed()
    {
        Scene.Start(1);
        string paused = Scene.Run("axis Horizontal0 1", "press Pause", "wait 1");
        Assert.Contains("Resume: button", paused);
        Assert.Contains("Body (-4.00, 0.50, -4.00) Player1", paused);
        // The first screen line stays the same across another second, which shows that nothing
        // moves while paused.
        Assert.Equal(paused.Split('\n')[0], Scene.Run("wait 1").Split('\n')[0]);

        string resumed = Scene.Run("click Resume", "wait 0.5");
        Assert.DoesNotContain("Resume", resumed);
        // After resuming, the axis held since before the pause moves player 1 off its start spot.
        Assert.DoesNotContain("Body (-4.00, 0.50, -4.00) Player1", resumed);
    }

    [Fact]
    public void RematchRestartsWithTheSamePlayersAndMenuGoesBackToTheMainMenu()
    {
        Scene.Start(new[] { "collectiblesToWin=1" }, 1, 3);
        // The winner ends the round on the crumball's first spawn point.
        Scene.Player(1).transform.position = new Vector3(0, 0.5f, 0);
        Scene.Player(1).addStoredCollectibles(1);
        string rematch = Scene.Run("wait 0.1", "click Rematch", "wait 1");
        Assert.Contains("Points", rematch);
        Assert.Contains("Score1: \"Player 1: 0%\"", rematch);
        Assert.Contains("Score3: \"Player 3: 0%\"", rematch);
        Assert.Contains("CrumballGraphics (0.00, 0.30, 0.00) Crumball", rematch);
        Assert.DoesNotContain("Winner", rematch);

        Scene.Run("wait 3");
        Scene.Player(1).addStoredCollectibles(1);
        string menu = Scene.Run("wait 0.1", "click Menu", "wait 0.1");
        Assert.Contains("Play: button", menu);
        Assert.DoesNotContain("Winner", menu);
        Assert.DoesNotContain("Body", menu);

        // Plays again without toggling anyone, then leaves the round after the start screen
        // through the pause menu's Menu button.
        Scene.Run("click Play", "wait 3.1", "press Pause", "wait 0.1");
        string back = Scene.Run("click Menu", "wait 1");
        Assert.Contains("Play: button", back);
        Assert.DoesNotContain("Resume", back);
        Assert.DoesNotContain("Score", back);
        // Back in the menu the camera has left its round rest rotation.
        Assert.DoesNotContain("rotation (50.00, 0.00, 0.00)", back);
    }
}
