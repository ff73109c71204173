/*
 * Makes a sock trail a target transform at its own height while follow is set; once grabbed, it
 * stops following and removes itself from the witch's list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SockFollow : MonoBehaviour
{
    public bool follow;
    public Transform targetPos;
    public float distanceMove = 0.25f;
    public bool grabbed;
    public InteractionManager witch;
    private void Start()
    {
        witch = GameObject.FindGameObjectWithTag("Witch").GetComponent<InteractionManager>();
    }
    private void Update()
    {
        if(grabbed == true)
        {
            follow = false;
            witch.storedSocks.Remove(this.gameObject);
            targetPos = null;
        }
        else
        {
            if (follow == true)
            {
                // Moves at most distanceMove units per Update call on x and z.
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(targetPos.position.x, transform.position.y, targetPos.position.z), distanceMove);
            }
        }
    }
}
