/*
 * Runs the ready screen and the end of a round. Update shows each player's ready label as
 * PlayerInputHandler sets the flags, and once both are set a coroutine fades the screen out after
 * one second and sets start, which MainTimer waits on. End, called by the timer, shows the winner
 * and reloads the active scene after three seconds to begin a new round.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIHandler : MonoBehaviour
{
    public TMP_Text playerOneReady;
    public TMP_Text playerTwoReady;
    public TMP_Text winner; 
    public Animator anim;
    private bool oneStep = true;
    [HideInInspector]
    public bool playerOneSet;
    [HideInInspector]
    public bool playerTwoSet;
    public UISockCount playerOneSockCount;
    public UISockCount playerTwoSockCount;
    public bool start;

    public Color readyColor;

    void Update()
    {
        if(oneStep == true)
        {
            CheckReady();
        }
    }

    public void End()
    {
        anim.Play("Win Fade In (UI)");
        GetComponent<SoundManager>().PlaySound("WinSound");
        // The winner depends only on the witch's count: three or more socks win for the witch,
        // fewer for the goblin.
        if (playerTwoSockCount.currentCount < 3)
        {
            winner.text = "Goblin (P1) Wins";
        }
        else if(playerTwoSockCount.currentCount >= 3)
        {
            winner.text = "Witch (P2) Wins";
        }
        else
        {
            winner.text = "Tie!";
        }
        StartCoroutine(WaitForEndAnimation());
    }
    void CheckReady()
    {
        if(playerOneSet == true)
        {
            playerOneReady.text = "Goblin (P1): Ready!";
            playerOneReady.color = readyColor;
        }
        if(playerTwoSet == true)
        {
            playerTwoReady.text = "Witch (P2): Ready!";
            playerTwoReady.color = readyColor;
        }
        if(playerOneSet == true && playerTwoSet == true)
        {
            StartCoroutine(WaitForStartAnimation());
        }
    }
    IEnumerator WaitForStartAnimation()
    {
        yield return new WaitForSeconds(1f);
        anim.Play("Start Fade Out (UI)");
        start = true;
        // Clearing oneStep stops Update from calling CheckReady again.
        oneStep = false;
    }
    IEnumerator WaitForEndAnimation()
    {
        yield return new WaitForSeconds(3f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
