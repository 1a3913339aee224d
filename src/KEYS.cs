/*
 * A collectible key sprite that faces the main camera every frame. When a Player-tagged collider
 * touches it, it sets its slot in MAKI.KEYS to 1, shows a message in the DADOS text and hides its
 * sprite, then removes itself after a delay.
 */
using INVITA;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class KEYS : MonoBehaviour
{
    public Sprite[] SPRITES;
    public SpriteRenderer SPRITE_RENDER;
    public GUISkin SKIN;
    public int INDEX;

    private MAKI MAKI;

    private void Start()
    {
        SPRITE_RENDER = GetComponent<SpriteRenderer>();
        // INDEX picks both the sprite and the MAKI.KEYS slot, so it must be in range for both
        // arrays. It is shown one-based, so INDEX 2 reads as key 3.
        SPRITE_RENDER.sprite = SPRITES[INDEX];
        MAKI = GameObject.Find("MAKI").GetComponent<MAKI>();
    }

    private void OnTriggerEnter(Collider COL)
    {
        if (COL.gameObject.tag == "Player")
        {
            GameObject.Find("DADOS").GetComponent<Text>().text = "You found the key <Color=green>" + (INDEX + 1) + "</Color>";
            MAKI.KEYS[INDEX] = 1;
            // Only the renderer is removed, so the object and its collider remain until DEL
            // finishes.
            Destroy(GetComponent<SpriteRenderer>());
            StartCoroutine(DEL());
        }
    }

    private void Update()
    {
        transform.LookAt(GameObject.Find("Main Camera").transform);
    }

    private IEnumerator DEL()
    {
        yield return new WaitForSeconds(1);
        // The sum is 4 only when all four slots hold 1. In that case the success message stays two
        // more seconds before the reset; otherwise the text resets after one second.
        if (MAKI.KEYS[0] + MAKI.KEYS[1] + MAKI.KEYS[2] + MAKI.KEYS[3] == 4)
        {
            GameObject.Find("DADOS").GetComponent<Text>().text = "<Color=green>You found all keys</Color>";
            yield return new WaitForSeconds(2);
            GameObject.Find("DADOS").GetComponent<Text>().text = "Information will appear here";
            Destroy(gameObject);
        }
        else
        {
            GameObject.Find("DADOS").GetComponent<Text>().text = "Information will appear here";
            Destroy(gameObject);
        }
    }
}
