/*
 * Handles sock pickups and drops for one of two characters, reading button values that
 * PlayerInputHandler writes into buttonOne and buttonTwo. Touching a sock shows a button prompt,
 * and holding the first button while inside its trigger adds it to storedSocks. The goblin hides
 * its socks, while the witch sends each one to trail one of the followLocations through
 * SockFollow. Each frame the goblin may drop its oldest sock on a fresh press of the second
 * button, and the witch is slowed while holding that button. Setting respawn from outside scatters
 * every stored sock around the character and moves the character to a random goblin spawn point.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class InteractionManager : MonoBehaviour
{
    /// <summary>
    /// Selects the goblin or witch rules used in Update and in the trigger handlers.
    /// </summary>
    public character thisCharacter;
    /// <summary>
    /// Compared with the device's player index by PlayerInputHandler to bind input to this
    /// component.
    /// </summary>
    public int playerIndex;
    /// <summary>
    /// Raw button values written by PlayerInputHandler; any value above zero counts as held.
    /// </summary>
    [HideInInspector]
    public float buttonOne;
    [HideInInspector]
    public float buttonTwo;
    /// <summary>
    /// Set by PlayerInputHandler for the keyboard-and-mouse scheme; it picks the prompt text and
    /// font size.
    /// </summary>
    [HideInInspector]
    public bool keyboardAndMouseScheme;
    /// <summary>
    /// Latch for the goblin's drop: cleared after a drop and set again only once buttonTwo is
    /// released, so holding the button drops one sock rather than one per frame.
    /// </summary>
    private bool oneStep = true;
    /// <summary>
    /// Socks carried, oldest first; the goblin drops from index 0, the witch's count indexes
    /// followLocations, and SockFollow and UISockCount read and change it.
    /// </summary>
    [HideInInspector]
    public List<GameObject> storedSocks = new List<GameObject>();
    private SoundManager sound;
    /// <summary>
    /// Trail points for the witch: the nth sock picked up follows element n-1, so the array needs
    /// one entry per sock the witch can hold.
    /// </summary>
    public GameObject[] followLocations;
    /// <summary>
    /// Last storedSocks count seen by SockTail, so that it acts only when the count changes.
    /// </summary>
    private float currentCount;
    public GameObject[] goblinSpawnLocations;
    /// <summary>
    /// Set from outside; handled in the next Update, then cleared.
    /// </summary>
    [HideInInspector]
    public bool respawn;
    
    private void Start()
    {
        // Needs an object tagged GameController that carries a SoundManager.
        sound = GameObject.FindGameObjectWithTag("GameController").GetComponent<SoundManager>();
    }
    void Update()
    {       
        if (thisCharacter == character.goblin)
        {
            DropSock();
        }
        else
        {
            SockTail();
        }
        if(thisCharacter == character.witch)
        {
            // While the second button is held the witch moves at slowSpeed; on release, speed is
            // put back to normalSpeed only if it is below it.
            if (buttonTwo > 0)
            {
                GetComponent<PlayerMovement>().speed = GetComponent<PlayerMovement>().slowSpeed;
            }
            else if (GetComponent<PlayerMovement>().speed < GetComponent<PlayerMovement>().normalSpeed)
            {
                GetComponent<PlayerMovement>().speed = GetComponent<PlayerMovement>().normalSpeed;
            }
        }
        if (respawn)
        {
            // Empties storedSocks from the front: each sock is placed within 1.5 units on x and z
            // of the character, keeps its own height, replays its appear animation and becomes
            // collectable again.
            while (storedSocks.Count > 0)
            {
                storedSocks[0].transform.position = new Vector3(gameObject.transform.position.x + Random.Range(-1.5f,1.5f), storedSocks[0].transform.position.y, gameObject.transform.position.z + Random.Range(-1.5f, 1.5f));
                storedSocks[0].GetComponent<Animator>().Play("Appear (Sock)");
                storedSocks[0].GetComponent<Collider>().enabled = true;
                storedSocks.RemoveAt(0);
            }
            // The character moves only after the socks are scattered, so they land where it stood,
            // not at the spawn point.
            gameObject.transform.position = goblinSpawnLocations[Random.Range(0,goblinSpawnLocations.Length)].transform.position;
            respawn = false;
        }
    }
    /// <summary>
    /// For the witch, re-enables the collider of every carried sock whenever the count changes;
    /// pickup disabled it, and once it is enabled a goblin touching a trailing sock can take it.
    /// </summary>
    void SockTail()
    {
        if(storedSocks.Count != currentCount)
        {
            foreach(GameObject sock in storedSocks)
            {
                sock.GetComponent<Collider>().enabled = true;
            }
            currentCount = storedSocks.Count;
        }
    }
    /// <summary>
    /// Drops the oldest sock at the goblin's x and z, keeping the sock's own height.
    /// </summary>
    void DropSock()
    {
        if(oneStep == true)
        {
            if (buttonTwo > 0 && storedSocks.Count > 0)
            {
                storedSocks[0].transform.position = new Vector3(gameObject.transform.position.x, storedSocks[0].transform.position.y, gameObject.transform.position.z);
                storedSocks[0].GetComponent<Animator>().Play("Appear (Sock)");
                storedSocks[0].GetComponent<Collider>().enabled = true;
                storedSocks.RemoveAt(0);
                oneStep = false;
            }
        }
        else
        {
            if (buttonTwo <= 0)
            {
                oneStep = true;
            }
        }

    }
    /// <summary>
    /// On entering a sock's trigger, shows the prompt unless the witch already has that sock
    /// trailing; if the first button is already held, the sock is picked up at once.
    /// </summary>
    void OnTriggerEnter (Collider other)
    {
        switch (other.tag)
        {
            case "Sock":
                if (thisCharacter == character.witch && other.GetComponent<SockFollow>().follow == true)
                {
                    break;
                }
                other.GetComponent<Animator>().Play("Button Prompt (Sock)");
                if (keyboardAndMouseScheme)
                {
                    other.GetComponentInChildren<TMP_Text>().text = "Click";
                    other.GetComponentInChildren<TMP_Text>().fontSize = 20.5f;
                }
                else
                {
                    other.GetComponentInChildren<TMP_Text>().text = "X";
                    other.GetComponentInChildren<TMP_Text>().fontSize = 36f;
                }
                if (buttonOne > 0)
                {
                    // Disabling the collider stops the sock from firing more triggers while it is
                    // carried.
                    storedSocks.Add(other.gameObject);
                    other.GetComponent<Collider>().enabled = false;
                    sound.PlaySound("SockPickup");
                    if (thisCharacter == character.goblin)
                    {
                        // A sock trailing the witch is marked grabbed, which makes its SockFollow
                        // stop following and remove it from the witch's list.
                        if(other.GetComponent<SockFollow>().follow == true)
                        {
                            other.GetComponent<SockFollow>().grabbed = true;
                        }
                        other.GetComponent<Animator>().Play("Disappear (Sock)");
                    }
                    else
                    {
                        // The index uses the new count: the first sock (count 1) follows
                        // followLocations[0], the third follows followLocations[2].
                        other.GetComponent<SockFollow>().targetPos = followLocations[storedSocks.Count - 1].transform;
                        other.GetComponent<SockFollow>().grabbed = false;
                        other.GetComponent<SockFollow>().follow = true;
                    }
                }
                break;
            case "Furniture":
                Debug.Log("Enter");
                break;
        }
    }
    /// <summary>
    /// Repeats the pickup on every physics step spent inside the trigger, so pressing the button
    /// after entering still picks the sock up.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        switch (other.tag)
        {
            case "Sock":
                if(thisCharacter == character.witch && other.GetComponent<SockFollow>().follow == true)
                {
                    break;
                }

                if (buttonOne > 0)
                {
                    storedSocks.Add(other.gameObject);
                    other.GetComponent<Collider>().enabled = false;
                    sound.PlaySound("SockPickup");
                    if (thisCharacter == character.goblin)
                    {
                        other.GetComponent<Animator>().Play("Disappear (Sock)");
                        if (other.GetComponent<SockFollow>().follow == true)
                        {
                            other.GetComponent<SockFollow>().grabbed = true;
                        }
                    }
                    else
                    {
                        other.GetComponent<SockFollow>().targetPos = followLocations[storedSocks.Count - 1].transform;
                        other.GetComponent<SockFollow>().grabbed = false;
                        other.GetComponent<SockFollow>().follow = true;
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Hides the prompt on leaving, using the same test as on entry, so a sock trailing the witch
    /// is left alone.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        switch (other.tag)
        {
            case "Sock":
                if (thisCharacter != character.witch || other.GetComponent<SockFollow>().follow != true)
                {
                    other.GetComponent<Animator>().Play("Button Prompt Disappear (Sock)");
                }
                break;
        }

    }
    /// <summary>
    /// Goblin hides and drops socks; witch collects a trailing line of them.
    /// </summary>
    public enum character
    {
        goblin,
        witch
    }
}
