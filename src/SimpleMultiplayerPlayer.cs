/*
 * Moves the player to a random spot where x and z each fall between -75 and 74.
 */
using UnityEngine;

public class SimpleMultiplayerPlayer : MonoBehaviour
{
    public void OnTeleport()
        {
            transform.position = new Vector3(
                Random.Range(-75, 75), .5f, Random.Range(-75, 75));
        }
        
}
