/*
 * Mirrors a player's storedSocks on the HUD: when the count changes, hides every token and shows
 * one per carried sock with that sock's sprite.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UISockCount : MonoBehaviour
{
    public InteractionManager targetPlayer;
    public GameObject[] sockTokens;
    public float currentCount;

    void Update()
    {
        if(targetPlayer.storedSocks.Count != currentCount)
        {
            foreach(GameObject token in sockTokens)
            {
                token.SetActive(false);
            }
            for(int i = 0;i < targetPlayer.storedSocks.Count;i++)
            {
                // Token i shows sock i in pickup order, so there must be a token for each sock the
                // player can carry.
                sockTokens[i].SetActive(true);
                sockTokens[i].GetComponent<Image>().sprite = targetPlayer.storedSocks[i].GetComponentInChildren<SpriteRenderer>().sprite;
            }
            currentCount = targetPlayer.storedSocks.Count;
        }
        
    }
}
