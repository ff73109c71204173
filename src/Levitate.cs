/*
 * Lets the witch carry furniture and scare goblins through this object's trigger volume. On
 * entering or staying in the trigger, furniture is outlined. While the witch's buttonTwo is above
 * zero, that furniture is parented to anchor and this object's AudioSource is enabled; otherwise
 * the furniture is released and the AudioSource is disabled. A goblin inside while buttonTwo is
 * zero triggers a scream and gets its respawn flag set. Leaving the trigger releases furniture and
 * removes its outline.
 */
using UnityEngine;

public class Levitate : MonoBehaviour
{
    InteractionManager witchInteraction;
    Animator anim;
    public Transform anchor;
    public Material ghost;
    public SoundManager sound;

    void Start()
    {
        // The witch is found by tag once; every trigger callback later reads buttonTwo from this
        // InteractionManager.
        witchInteraction = GameObject.FindGameObjectWithTag("Witch").GetComponent<InteractionManager>();
        anim = GetComponent<Animator>();
        // Replaces any SoundManager assigned in the Inspector with the one on the
        // GameController-tagged object.
        sound = GameObject.FindGameObjectWithTag("GameController").GetComponent<SoundManager>();
    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {

        if (other.tag == "Furniture")
        {
            other.GetComponent<Outline>().enabled = true;

            if (witchInteraction.buttonTwo > 0)
            {
                
                // As a child of anchor, the furniture follows the anchor's movement until it is
                // unparented.
                other.gameObject.transform.parent = anchor;
                GetComponent<AudioSource>().enabled = true;
            }
            else
            {
                other.gameObject.transform.parent = null;
                GetComponent<AudioSource>().enabled = false;
            }
        }

        if(other.tag == "Goblin" && witchInteraction.buttonTwo == 0)
        {
            sound.PlaySound("GoblinScream");
            other.GetComponent<InteractionManager>().respawn= true;

        }

    }

    //Move furniture if there are more than one object is in the range
    void OnTriggerStay(Collider other)
    {
        // This runs each physics step for every collider still inside, so furniture already in
        // range is picked up or dropped as soon as buttonTwo changes, without needing to re-enter.
        if(other.tag == "Furniture")
        {
            other.GetComponent<Outline>().enabled = true;
            if (witchInteraction.buttonTwo > 0)
            {

                other.gameObject.transform.parent = anchor;
                GetComponent<AudioSource>().enabled = true;

            }
            else
            {
                other.gameObject.transform.parent = null;
                GetComponent<AudioSource>().enabled = false;
            }
        }

        if (other.tag == "Goblin" && witchInteraction.buttonTwo == 0)
        {
            // The scream and respawn flag are requested again on every step the goblin remains
            // inside with buttonTwo at zero.
            sound.PlaySound("GoblinScream");
            other.GetComponent<InteractionManager>().respawn = true;

        }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.tag == "Furniture")
        {
            // Furniture carried out of the volume is dropped here.
            other.gameObject.transform.parent = null;
            other.GetComponent<Outline>().enabled = false;
        }
        if (other.tag == "Goblin")
        {

        }
    }

}
