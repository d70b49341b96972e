/*
 * xUnit tests drive the program with Program.Press and direct GameManager calls, then check the
 * captured console output and the fields left on the behaviours. The constructor points
 * PlayerPrefs at a fresh file, clears Engine.quit and redirects Console before booting, so each
 * test starts on the title with no stored records. Engine state is static and its clock is never
 * reset, so timings are measured as differences from a start time read in the test. When turns a
 * printed line back into its time stamp. Battle and Card are the shared paths: one clears the
 * tutorial, the other forces the values of a drawn card.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts the program on the title with a PlayerPrefs file of its own and presses its
/// buttons as typed lines do.
/// </summary>
public class GameTests
{
    /// <summary>
    /// All of a test's output gathers here. Assertions search the whole text or only the part
    /// written after a saved length.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // GetTempFileName creates an empty file, so Read finds no lines and the title falls back
        // to its default records.
        PlayerPrefs.path = Path.GetTempFileName();
        Engine.quit = false;
        Console.SetOut(log);
        Program.Boot();
    }

    /// <summary>
    /// Engine.scene[0] is read on each access, so after a reload this gives the new GameManager,
    /// while a local saved earlier still refers to the old one.
    /// </summary>
    GameManager Game { get { return (GameManager)Engine.scene[0]; } }

    // The game time of the last printed line that holds the text.
    double When(string text)
    {
        // Last picks the latest matching line and throws if none matches. For example, "1.00
        // drawCardBTN: disabled" gives 1.00.
        var line = log.ToString().Split('\n').Last(l => l.Contains(text));
        return double.Parse(line.Split(' ')[0]);
    }

    // From the title through the tutorial to the first draw.
    GameManager Battle()
    {
        Program.Press("play");
        // Ten presses step through the tutorial texts, and the eleventh ends the tutorial and
        // enables the draw button.
        for(int i = 0; i < 11; i++){
            Program.Press("continue");
        }
        return Game;
    }

    // Draws a card and picks it before the next frame plays it.
    void Card(int trigger, int damage)
    {
        Game.drawCard();
        // Writing trigger and damageNum after drawCard but before Run overrides its random picks,
        // so the frames that follow play the chosen card.
        Game.trigger = trigger;
        Game.damageNum = damage;
        Engine.Run();
    }

    [Fact]
    public void TitleShowsDefaultRecordsOnFirstRunThenStoredOnes()
    {
        // From an empty file the title shows 3000 and level 30. Reading hiScore back shows the
        // title also wrote that default.
        Assert.Contains("hiScoreNumTXT: Score: 3000", log.ToString());
        Assert.Contains("levelNumTXT: Reached Level: 30", log.ToString());
        Assert.Equal(3000, PlayerPrefs.GetInt("hiScore"));
        PlayerPrefs.SetInt("hiScore", 4200);
        PlayerPrefs.SetInt("hiLevel", 42);
        Program.Boot();
        Assert.Contains("hiScoreNumTXT: Score: 4200", log.ToString());
        Assert.Contains("levelNumTXT: Reached Level: 42", log.ToString());
    }

    [Fact]
    public void PlayLoadsThePlaySceneOneSecondLater()
    {
        var start = Engine.time;
        Program.Press("play");
        Assert.IsType<GameManager>(Engine.scene[0]);
        // With precision 1 both values are rounded to one decimal place, so being a frame early or
        // late (0.97 or 1.03) still counts as 1.
        Assert.Equal(1, When("drawCardBTN: disabled") - start, 1);
    }

    [Fact]
    public void QuitEndsTheGameOneSecondLater()
    {
        var start = Engine.time;
        Program.Press("quit");
        Assert.True(Engine.quit);
        // Run stops in the frame where quit is set, so Engine.time itself marks the quit.
        Assert.Equal(1, Engine.time - start, 1);
    }

    [Fact]
    public void TutorialShowsTenStepsThenStartsTheBattle()
    {
        Program.Press("play");
        var game = Game;
        var pointers = new[] { game.pointer1, game.pointer2, game.pointer3, game.pointer4 };
        var texts = new List<string>();
        for(int step = 1; step <= 10; step++){
            Program.Press("continue");
            texts.Add(game.dialogueTXT.text);
            // Pointer N shows at step N + 5 alone.
            for(int p = 0; p < 4; p++){
                // p counts from 0, so pointer1 (p = 0) is expected only at step 6 and pointer4
                // only at step 9. Step 10 expects none of them.
                Assert.Equal(step == p + 6, pointers[p].activeSelf);
            }
        }
        Assert.Equal(10, texts.Distinct().Count());
        Assert.False(game.drawCardBTN.enabled);

        Program.Press("continue");
        Assert.False(game.continueDialogueButton.activeSelf);
        Assert.False(game.drawnCardExample.activeSelf);
        Assert.True(game.drawCardBTN.enabled);
        Assert.True(game.pointer1.activeSelf);
        Assert.Equal("Draw a card!", game.dialogueTXT.text);
    }

    [Fact]
    public void RedCardRaisesAnxietyAndTheNextDrawComesElevenSecondsLater()
    {
        var game = Battle();
        var start = Engine.time;
        Card(1, 7);
        Assert.Contains("sfx: plays shuffleSFX", log.ToString());
        Assert.Contains("cardDrawAnim: drawn True", log.ToString());
        Assert.Equal("redcard", game.drawnCardImg.sprite.name);
        Assert.Equal("trigger1", game.triggerImg.sprite.name);
        Assert.Equal(0, When("sfx: plays damageSFX") - start, 1);
        Assert.Equal(0, When("drawCardBTN: disabled") - start, 1);
        Assert.Equal(5, When("dialogueTXT: You gain 7 anxiety") - start, 1);
        Assert.Equal(8, When("cardDrawAnim: drawn False") - start, 1);
        Assert.Equal(11, When("drawCardBTN: enabled") - start, 1);
        Assert.Equal(11, When("dialogueTXT: Draw a card!") - start, 1);
        // The level rises to 1 only when the next draw is offered, 11 s after the card. A red card
        // leaves the score at 0.
        Assert.Equal(11, When("levelNumTxt: Level: 1") - start, 1);
        Assert.Equal(7, game.anxietyCurrent);
        Assert.Equal(7, game.anxietySlider.value);
        Assert.Equal("HP: 7%", game.anxietyHPtxt.text);
        Assert.Equal("7", game.damageNumUpperText.text);
        Assert.Equal(0, game.score);
    }

    [Fact]
    public void GreenCardLowersAnxietyNoLowerThanZeroAndScoresTenAPoint()
    {
        var game = Battle();
        // 3 minus 7 would be -4. The test expects 0 and no negative HP line, while the score still
        // gains the full 7 × 10 = 70.
        game.anxietyCurrent = 3;
        Card(2, 7);
        Assert.Contains("sfx: plays healSFX", log.ToString());
        Assert.Contains("dialogueTXT: You lose 7 anxiety", log.ToString());
        Assert.Equal("greencard", game.drawnCardImg.sprite.name);
        Assert.Equal(0, game.anxietyCurrent);
        Assert.DoesNotContain("HP: -", log.ToString());
        Assert.Equal("HP: 0%", game.anxietyHPtxt.text);
        Assert.Equal("Score: 70", game.scoreText.text);
        Assert.Equal("Level: 1", game.levelNumTxt.text);
    }

    [Fact]
    public void EachTriggerShowsItsSpriteAndItsTextMatchesTheCard()
    {
        var game = Battle();
        for(int trigger = 1; trigger <= 22; trigger++){
            // Resetting to 50 each round keeps anxiety away from both 0 and the game-over level,
            // so every card moves it by exactly 1.
            game.anxietyCurrent = 50;
            Card(trigger, 1);
            var red = game.drawnCardImg.sprite.name == "redcard";
            Assert.Equal("trigger" + trigger, game.triggerImg.sprite.name);
            Assert.Equal(red ? 51 : 49, game.anxietyCurrent);
            // The latest "stresses you" line matches this round's "You decide" time only if this
            // card printed it. The check works from the first round because trigger 1 is red, so
            // such a line exists before any green card is checked.
            Assert.Equal(red, When("You decide").Equals(When("stresses you")));
        }
    }

    [Fact]
    public void DrawnCardsDealOneToSevenWithTriggersOneToTwentyTwo()
    {
        var game = Battle();
        var damages = new HashSet<int>();
        var triggers = new HashSet<int>();
        // No Run is called, so no frame plays these cards and only drawCard's own picks are read.
        // With 1000 draws, the chance that one of the 7 damages or 22 triggers never appears is
        // vanishingly small.
        for(int i = 0; i < 1000; i++){
            game.drawCard();
            damages.Add(game.damageNum);
            triggers.Add(game.trigger);
        }
        Assert.Equal(Enumerable.Range(1, 7), damages.OrderBy(n => n));
        Assert.Equal(Enumerable.Range(1, 22), triggers.OrderBy(n => n));
    }

    [Fact]
    public void GameIsOverOnlyWhenAnxietyGoesOver99()
    {
        var game = Battle();
        // 92 + 7 = 99 is not over 99, so the game goes on, and the next point reaches 100 and ends
        // it.
        game.anxietyCurrent = 92;
        Card(1, 7);
        Assert.False(game.gameOverGameObj.activeSelf);
        Card(1, 1);
        Assert.True(game.gameOverGameObj.activeSelf);
        Assert.Contains("gameOverGameObj: shown", log.ToString());
        // The losing card offers no next draw and counts no level.
        Assert.False(game.drawCardBTN.enabled);
        // The level stays at the 1 earned by the first card.
        Assert.Equal(1, game.level);
    }

    [Fact]
    public void RecordsAreStoredOnlyWhenBeatenAndShowOnTheTitle()
    {
        var game = Battle();
        // From 3000 and level 30, a green 7 gives 3070 and level 31, just above the defaults, so
        // both records are replaced.
        game.score = 3000;
        game.level = 30;
        Card(2, 7);
        Program.Press("title");
        Assert.Contains("hiScoreNumTXT: Score: 3070", log.ToString());
        Assert.Contains("levelNumTXT: Reached Level: 31", log.ToString());

        // A score above the first run's 3000 but under the stored record leaves it.
        game = Battle();
        game.score = 3000;
        Card(2, 5);
        // The second game reaches 3050 and level 1, both below the stored 3070 and 31, so the file
        // keeps them.
        Assert.Equal(3070, PlayerPrefs.GetInt("hiScore"));
        Assert.Equal(31, PlayerPrefs.GetInt("hiLevel"));
    }

    [Fact]
    public void AgainLoadsThePlaySceneAfreshOneSecondLater()
    {
        var old = Battle();
        Card(1, 7);
        var start = Engine.time;
        Program.Press("again");
        // NotSame shows the builder ran again instead of reusing the old behaviour.
        Assert.NotSame(old, Game);
        Assert.Equal(1, When("drawCardBTN: disabled") - start, 1);
        Assert.Equal(0, Game.anxietyCurrent);
        Assert.Equal("Level: 0", Game.levelNumTxt.text);
        Assert.True(Game.continueDialogueButton.activeSelf);
        Assert.False(Game.drawCardBTN.enabled);
    }

    [Fact]
    public void TitleLoadsTheTitleSceneOneSecondLater()
    {
        Battle();
        var start = Engine.time;
        Program.Press("title");
        Assert.IsType<title>(Engine.scene[0]);
        Assert.Equal(1, When("hiScoreNumTXT: Score: 3000") - start, 1);
    }

    [Fact]
    public void ButtonsNotOnScreenOrNotEnabledAreRefused()
    {
        // On the title, neither "draw" nor an unknown word names a button.
        AssertRefused("draw");
        AssertRefused("dance");
        Program.Press("play");
        // The tutorial keeps the draw button disabled, and "play" is refused once the title scene
        // is gone.
        AssertRefused("draw");
        AssertRefused("play");
        Battle();
        // After Battle the continue button is hidden.
        AssertRefused("continue");
    }

    void AssertRefused(string line)
    {
        var scene = Engine.scene[0];
        var time = Engine.time;
        var before = log.ToString().Length;
        Program.Press(line);
        Assert.StartsWith("Refused", log.ToString().Substring(before));
        // Single proves the refusal was the only output. The same scene and time that follow show
        // no frame ran.
        Assert.Single(log.ToString().Substring(before).Split('\n', StringSplitOptions.RemoveEmptyEntries));
        Assert.Same(scene, Engine.scene[0]);
        Assert.Equal(time, Engine.time);
    }
}
