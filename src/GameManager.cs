/*
 * Runs one session of a card game in which each draw raises or lowers an anxiety meter until it
 * passes 99. Start hides the tutorial pointers and loads the saved best score and level.
 * ContinueDialogue then steps through a tutorial that Update shows, and step 11 starts play. Each
 * drawCard rolls a trigger and an amount; Update matches the trigger once, sets the card art and
 * launches dealDamage or heal. Those coroutines apply the amount after a delay, lower the card,
 * reopen drawing through beginBattle and count a level, while Update keeps the meter, texts and
 * saved records in step every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public AudioSource sfx, theAS;
    public AudioClip healSFX, damageSFX, shuffleSFX, playMusic, GameOverMusic;
    public Image drawnCardImg, triggerImg;
    public Sprite redcard, greencard;
    /// <summary>
    /// Indexed by trigger - 1 in Update, so it needs at least 22 sprites.
    /// </summary>
    public Sprite[] triggerSprites;
    public Button drawCardBTN;
    public Animator cardDrawAnim;
    public bool gameStarted;
    /// <summary>
    /// Lets Update start only one outcome per draw; drawCard clears it again.
    /// </summary>
    public bool isAttacking;
    public bool gameOver;
    public GameObject continueDialogueButton;
    public GameObject pointer1, pointer2, pointer3, pointer4, drawnCardExample, gameOverGameObj;
    public Slider anxietySlider;
    /// <summary>
    /// Holds 1..22 after a draw and stays set after its outcome, so isAttacking, not this value,
    /// stops a repeat; a value outside 1..22 matches no card.
    /// </summary>
    public int trigger;
    /// <summary>
    /// anxietyCurrent rises in dealDamage, falls in heal, is held at 0 or above by Update and ends
    /// the game once it passes 99.
    /// </summary>
    public int anxietyCurrent, anxietyMax;
    public int score, hiScore, hiLevel;
    public int anxietyHPnum, damageNum;
    /// <summary>
    /// Only ContinueDialogue raises this; values 1 to 11 drive the tutorial in Update.
    /// </summary>
    public int dialogueIndex;
    public int level;   
    public TextMeshProUGUI scoreText, anxietyHPtxt, damageNumUpperText, damageNumLowerText, dialogueTXT, levelNumTxt;

    void Start()
    {
        // Drawing stays closed until tutorial step 11 or beginBattle opens it.
        drawCardBTN.enabled = false;
        pointer1.SetActive(false);
        pointer2.SetActive(false);
        pointer3.SetActive(false);
        pointer4.SetActive(false);
        drawnCardExample.SetActive(true);
        gameOverGameObj.SetActive(false);  

        //hiScore
        if(PlayerPrefs.HasKey("hiScore")){
            hiScore = PlayerPrefs.GetInt("hiScore");
        }else{
            hiScore = 3000;
            PlayerPrefs.SetInt("hiScore", 3000);
        }

        //hiLevel
        if(PlayerPrefs.HasKey("hiLevel")){
            hiLevel = PlayerPrefs.GetInt("hiLevel");
        }else{
            hiLevel = 30;
            PlayerPrefs.SetInt("hiLevel", 30);
        }    
    }

    /// <summary>
    /// Each call moves the tutorial one step; Update shows the new step on its next frame.
    /// </summary>
    public void ContinueDialogue(){
        dialogueIndex++;
    }

    /// <summary>
    /// Reopens drawing after a card resolves and at the end of the tutorial, pointing at the draw
    /// button again.
    /// </summary>
    IEnumerator beginBattle(){
            drawCardBTN.enabled = true;
            yield return new WaitForSeconds(0);
            dialogueTXT.text = "Draw a card!"; 
            pointer1.SetActive(true);
    }

    /// <summary>
    /// Resolves a red card: 5 s after the damage sound it adds damageNum, 3 s later lowers the
    /// card, and 3 s after that reopens play, about 11 s in all.
    /// </summary>
    IEnumerator dealDamage(){
            sfx.clip = damageSFX;
            sfx.Play();
            yield return new WaitForSeconds(5);
            dialogueTXT.text = "You gain " + damageNum + " anxiety";  
            // Example: 95 + 7 = 102, so on the next frame Update sets gameOver and the check below
            // ends this coroutine.
            anxietyCurrent = anxietyCurrent + damageNum;
            yield return new WaitForSeconds(3);
            cardDrawAnim.SetBool("drawn", false);
            yield return new WaitForSeconds(3);
            // A card that ends the game offers no next draw and counts no level.
            if(gameOver) yield break;
            StartCoroutine("beginBattle");
            level = level + 1;
    }

    /// <summary>
    /// Same timing as dealDamage, but the amount is subtracted and the card also scores.
    /// </summary>
    IEnumerator heal(){
            sfx.clip = healSFX;
            sfx.Play();
            yield return new WaitForSeconds(5f);
            dialogueTXT.text = "You lose " + damageNum + " anxiety";
            // The result can go below zero, e.g. 3 - 7 = -4; Update turns any value under 1 into 0
            // on the next frame.
            anxietyCurrent = anxietyCurrent - damageNum;
            yield return new WaitForSeconds(3);
            cardDrawAnim.SetBool("drawn", false);
            yield return new WaitForSeconds(3);
            StartCoroutine("beginBattle");
            level = level + 1;
            // Only green cards score: a damageNum of 4 adds 40.
            score = score + (damageNum * 10);
    }

    /// <summary>
    /// Starts the shuffle sound and card animation, then rolls the card that Update resolves on a
    /// later frame.
    /// </summary>
    public void drawCard(){
        sfx.clip = shuffleSFX;
        sfx.Play();
        cardDrawAnim.SetBool("drawn", true);
        // Integer Random.Range excludes its maximum, so the amount is 1 to 7.
        damageNum = Random.Range(1,8);
        // Gives 1 to 22, one value per block in Update; 10 of them are red cards and 12 green.
        trigger = Random.Range(1,23);
        // Clearing this lets Update act even when the same trigger number is drawn twice in a row.
        isAttacking = false;
        // No second draw until beginBattle runs after this card resolves.
        drawCardBTN.enabled = false;
    }

    IEnumerator goTryAgain(){
        yield return new WaitForSeconds(1f);
        // Reloading the play scene brings every field back to its scene value and runs Start
        // again.
        SceneManager.LoadScene("play");

    }

    /// <summary>
    /// The reload waits one second after the call.
    /// </summary>
    public void tryAgain(){
        StartCoroutine("goTryAgain");
    }

    IEnumerator goCloseGame(){
        yield return new WaitForSeconds(1f);
        // Leaves the run for the title scene after the same one-second delay.
        SceneManager.LoadScene("title");
    }

    public void closeGame(){
        StartCoroutine("goCloseGame");
    }

    // Update is called once per frame
    void Update()
    {
    //hi score
        if(score > hiScore){
            // hiScore itself is not updated, so the check stays against the value read in Start
            // and the key is rewritten every frame while the run is ahead.
            PlayerPrefs.SetInt("hiScore", score);
        }

        // Same as the score record: the key is rewritten each frame while level beats the value
        // read in Start.
        if(level > hiLevel){
            PlayerPrefs.SetInt("hiLevel", level);
        }

    //game over
        if(anxietyCurrent > 99 && !gameOver){
            gameOver = true;
            gameOverGameObj.SetActive(true);        
        }

        // Anything under 1, including negative results from heal, becomes 0.
        if(anxietyCurrent < 1){
            anxietyCurrent = 0;
        }

    //Text UI
        anxietySlider.maxValue = anxietyMax;
        anxietySlider.value = anxietyCurrent;

        levelNumTxt.text = "Level: " + level;
        anxietyHPtxt.text = "HP: " + anxietyCurrent + "%";
        scoreText.text = "Score: " + score;
        // Both card labels show the rolled amount.
        damageNumLowerText.text = "" + damageNum;
        damageNumUpperText.text = "" + damageNum;

        // Each step rewrites dialogueTXT every frame while its index holds; from 11 on no step
        // matches, so texts set by the coroutines stay visible.
        if(dialogueIndex == 1){
            dialogueTXT.text = "Welcome to Stress Less, a randomly generated card game where you battle your anxiety levels.";   
        }

        if(dialogueIndex == 2){
            dialogueTXT.text = "The objective is to avoid your Anxiety levels reaching 100%.";
        }

        if(dialogueIndex == 3){
            dialogueTXT.text = "Green cards lower Anxiety, red cards raise Anxiety.";
        }

        if(dialogueIndex == 4){
            dialogueTXT.text = "Survive as long as you can!";
        }

        if(dialogueIndex == 5){
            dialogueTXT.text = "Reach 100% and you'll be admitted for psychiatric care. We will treat you well!";
        }

        // Steps 6 to 10 pass the pointer along, each hiding the previous one before showing the
        // next.
        if(dialogueIndex == 6){
            dialogueTXT.text = "Draw a card here.";
            pointer1.SetActive(true);
        }
        
        if(dialogueIndex == 7){
            pointer1.SetActive(false);
            pointer2.SetActive(true);
            dialogueTXT.text = "This is your trigger, it can be either positive or negative.";
        }

        if(dialogueIndex == 8){
            pointer2.SetActive(false);
            pointer3.SetActive(true);
            dialogueTXT.text = "This is your emotion. Keep track of how your feeling.";
        }
        if(dialogueIndex == 9){
            pointer3.SetActive(false);
            pointer4.SetActive(true);
            dialogueTXT.text = "Attack this bad guy!";
        }

        if(dialogueIndex == 10){
            pointer4.SetActive(false);
            dialogueTXT.text = "Good luck! ~RendaRia Studio";
        }

        // dialogueIndex stays at 11, so gameStarted keeps this start from running again every
        // frame.
        if(dialogueIndex == 11 && !gameStarted){
            gameStarted = true;
            StartCoroutine("beginBattle");
            continueDialogueButton.SetActive(false);     
            drawCardBTN.enabled = true;
            drawnCardExample.SetActive(false);
        }

        // Each card block sets isAttacking first, so a trigger that stays set still launches its
        // coroutine once; the sprite used is triggerSprites[trigger - 1].
        if(trigger == 1 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to use social media on your phone. It stresses you.";
            StartCoroutine("dealDamage");
            drawnCardImg.sprite = redcard;
            triggerImg.sprite = triggerSprites[0];
        }
 
        // Green cards run heal and show the green card sprite; red cards run dealDamage with the
        // red one.
        if(trigger == 2 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to play your videogames. It calms you down.";
            StartCoroutine("heal");
            drawnCardImg.sprite = greencard;
            triggerImg.sprite = triggerSprites[1];
        }

        if(trigger == 3 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to squeeze your stress ball. It calms you down.";
            StartCoroutine("heal");
            drawnCardImg.sprite = greencard;
            triggerImg.sprite = triggerSprites[2];
        }

        if(trigger == 4 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to hang out with your friends. It calms you down.";
            StartCoroutine("heal");
            drawnCardImg.sprite = greencard;
            triggerImg.sprite = triggerSprites[3];
        }

        if(trigger == 5 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to drink coffee. It stresses you.";
            StartCoroutine("dealDamage");
            drawnCardImg.sprite = redcard;
            triggerImg.sprite = triggerSprites[4];
        }

        if(trigger == 6 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to drink water. It calms you down.";
            StartCoroutine("heal");
            drawnCardImg.sprite = greencard;
            triggerImg.sprite = triggerSprites[5];
        }

        if(trigger == 7 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to play basketball. It calms you down.";
            StartCoroutine("heal");
            drawnCardImg.sprite = greencard;
            triggerImg.sprite = triggerSprites[6];
        }

        if(trigger == 8 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to study. It stresses you.";
            StartCoroutine("dealDamage");
            drawnCardImg.sprite = redcard;
            triggerImg.sprite = triggerSprites[7];
        }

        if(trigger == 9 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to eat a hamburger. It stresses you.";
            StartCoroutine("dealDamage");
            drawnCardImg.sprite = redcard;
            triggerImg.sprite = triggerSprites[8];
        }

        if(trigger == 10 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to eat an apple. It calms you down.";
            StartCoroutine("heal");
            drawnCardImg.sprite = greencard;
            triggerImg.sprite = triggerSprites[9];
        }

        if(trigger == 11 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to pray. It calms you down.";
            StartCoroutine("heal");
            drawnCardImg.sprite = greencard;
            triggerImg.sprite = triggerSprites[10];
        }

        if(trigger == 12 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to go to a rock concert. It stresses you.";
            StartCoroutine("dealDamage");
            drawnCardImg.sprite = redcard;
            triggerImg.sprite = triggerSprites[11];
        }

        if(trigger == 13 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to pet your dog. It calms you down.";
            StartCoroutine("heal");
            drawnCardImg.sprite = greencard;
            triggerImg.sprite = triggerSprites[12];
        }

        if(trigger == 14 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to do nothing about the spider on your wall. It stresses you.";
            StartCoroutine("dealDamage");
            drawnCardImg.sprite = redcard;
            triggerImg.sprite = triggerSprites[13];
        }

        if(trigger == 15 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to cash out 1 cent. It stresses you.";
            StartCoroutine("dealDamage");
            drawnCardImg.sprite = redcard;
            triggerImg.sprite = triggerSprites[14];
        }
        // Cards 15 and 16 pair the same action with opposite outcomes, as do 17 and 18, and 19 and
        // 20.
        if(trigger == 16 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to cash out $100. It calms you down.";
            StartCoroutine("heal");
            drawnCardImg.sprite = greencard;
            triggerImg.sprite = triggerSprites[15];
        }
 
        if(trigger == 17 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to study a lot and get an A+. It calms you down.";
            StartCoroutine("heal");
            drawnCardImg.sprite = greencard;
            triggerImg.sprite = triggerSprites[16];
        }

        if(trigger == 18 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to not study and get an F. It stresses you.";
            StartCoroutine("dealDamage");
            drawnCardImg.sprite = redcard;
            triggerImg.sprite = triggerSprites[17];
        }

        if(trigger == 19 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to take a car to school. It calms you down.";
            StartCoroutine("heal");
            drawnCardImg.sprite = greencard;
            triggerImg.sprite = triggerSprites[18];
        }

        if(trigger == 20 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to take your bike to school. It stresses you.";
            StartCoroutine("dealDamage");
            drawnCardImg.sprite = redcard;
            triggerImg.sprite = triggerSprites[19];
        }
 
        if(trigger == 21 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to enjoy the warm weather. It calms you down.";
            StartCoroutine("heal");
            drawnCardImg.sprite = greencard;
            triggerImg.sprite = triggerSprites[20];
        }

        // Last of the 22 cards; triggerSprites[21] is the highest index Update uses.
        if(trigger == 22 && !isAttacking){
            isAttacking = true;
            dialogueTXT.text = "You decide to run home in the rain. It stresses you.";
            StartCoroutine("dealDamage");
            drawnCardImg.sprite = redcard;
            triggerImg.sprite = triggerSprites[21];
        }
    }

}
