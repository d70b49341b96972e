/*
 * Title screen that shows the saved best score and level and, one second after a button call,
 * either loads the play scene or quits the application.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class title : MonoBehaviour
{
    public TextMeshProUGUI hiScoreNumTXT, levelNumTXT;
    public int hiScore;
    public int hiLevel;

    void Start()
    {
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

    IEnumerator goToPlay(){
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene("play");
    }

    public void play(){
        StartCoroutine("goToPlay");
    }

    IEnumerator goToCloseGame(){
        yield return new WaitForSeconds(1);
        // Runs one second after closeGame is called.
        Application.Quit();
    }

    public void closeGame(){
        StartCoroutine("goToCloseGame");
    }

    // Update is called once per frame
    void Update()
    {
        // Reads PlayerPrefs each frame rather than the fields, so records saved during play show
        // here.
        hiScoreNumTXT.text = "Score: " + PlayerPrefs.GetInt("hiScore");
        levelNumTXT.text = "Reached Level: " + PlayerPrefs.GetInt("hiLevel");
    }
}
