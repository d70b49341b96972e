// The start, in place of the Unity player and its scenes: it builds the "title" and "play" scenes,
// loads "title" and turns each typed line into a button press.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public static class Program
{
    public static void Main()
    {
        // Boot only registers the scene builders and marks the title pending. Its Run call then
        // goes through frames until the title is built and nothing waits, so the first line is
        // read with the title already on screen.
        Boot();
        string line;
        // The loop ends at the end of input, when ReadLine gives null, or as soon as a press has
        // set Engine.quit.
        while(!Engine.quit && (line = Console.ReadLine()) != null){
            Press(line.Trim());
        }
    }

    public static void Boot()
    {
        // Register keeps the builder itself, and each load of a scene calls it again. Reloading
        // "play" therefore gives a new GameManager with fresh fields rather than the old one.
        Engine.Register("title", Title);
        Engine.Register("play", Play);
        // LoadScene only marks the scene as pending. The Run that follows builds it in its next
        // frame and calls Start on it.
        SceneManager.LoadScene("title");
        Engine.Run();
    }

    public static MonoBehaviour[] Title()
    {
        return new MonoBehaviour[] { new title {
            name = "title",
            hiScoreNumTXT = Named<TextMeshProUGUI>("hiScoreNumTXT"),
            levelNumTXT = Named<TextMeshProUGUI>("levelNumTXT"),
        } };
    }

    // Sprites and sounds are blank placeholders with their names.
    public static MonoBehaviour[] Play()
    {
        // Each scene holds exactly one behaviour, and Press finds it at Engine.scene[0]. Range(1,
        // 22) yields 22 values starting at 1, so the sprites are named trigger1 through trigger22.
        return new MonoBehaviour[] { new GameManager {
            name = "GameManager",
            sfx = Named<AudioSource>("sfx"),
            healSFX = Named<AudioClip>("healSFX"),
            damageSFX = Named<AudioClip>("damageSFX"),
            shuffleSFX = Named<AudioClip>("shuffleSFX"),
            drawnCardImg = Named<Image>("drawnCardImg"),
            triggerImg = Named<Image>("triggerImg"),
            redcard = Named<Sprite>("redcard"),
            greencard = Named<Sprite>("greencard"),
            triggerSprites = Enumerable.Range(1, 22).Select(i => Named<Sprite>("trigger" + i)).ToArray(),
            drawCardBTN = Named<Button>("drawCardBTN"),
            cardDrawAnim = Named<Animator>("cardDrawAnim"),
            continueDialogueButton = Named<GameObject>("continueDialogueButton"),
            pointer1 = Named<GameObject>("pointer1"),
            pointer2 = Named<GameObject>("pointer2"),
            pointer3 = Named<GameObject>("pointer3"),
            pointer4 = Named<GameObject>("pointer4"),
            drawnCardExample = Named<GameObject>("drawnCardExample"),
            gameOverGameObj = Named<GameObject>("gameOverGameObj"),
            anxietySlider = Named<Slider>("anxietySlider"),
            anxietyMax = 100,
            scoreText = Named<TextMeshProUGUI>("scoreText"),
            anxietyHPtxt = Named<TextMeshProUGUI>("anxietyHPtxt"),
            damageNumUpperText = Named<TextMeshProUGUI>("damageNumUpperText"),
            damageNumLowerText = Named<TextMeshProUGUI>("damageNumLowerText"),
            dialogueTXT = Named<TextMeshProUGUI>("dialogueTXT"),
            levelNumTxt = Named<TextMeshProUGUI>("levelNumTxt"),
        } };
    }

    /// <summary>
    /// The new() constraint lets one helper build any of these object types. The name set here is
    /// the label each printed change shows before its colon.
    /// </summary>
    static T Named<T>(string name) where T : UnityEngine.Object, new()
    {
        return new T { name = name };
    }

    // Presses the button that the line names, if it is on screen and enabled, then runs frames
    // until nothing waits.
    public static void Press(string line)
    {
        // Only the cast that matches the loaded scene gives a value; the other gives null rather
        // than throwing. For that reason each branch tests its variable before the line.
        var menu = Engine.scene[0] as title;
        var game = Engine.scene[0] as GameManager;
        if(menu != null && line == "play"){
            menu.play();
        }else if(menu != null && line == "quit"){
            menu.closeGame();
        }else if(game != null && line == "continue" && game.continueDialogueButton.activeSelf){
            game.ContinueDialogue();
        }else if(game != null && line == "draw" && game.drawCardBTN.enabled){
            game.drawCard();
        }else if(game != null && line == "again"){
            game.tryAgain();
        }else if(game != null && line == "title"){
            game.closeGame();
        }else{
            // A refused line returns before Run, so no frame passes and the game time does not
            // move.
            Console.WriteLine("Refused: no button '" + line + "' is on screen and enabled.");
            return;
        }
        // Running frames after the press lets any coroutine the handler started, and any scene
        // load it set, finish before the next line is read.
        Engine.Run();
    }
}
