/*
 * Groups a rail object with its UI image and its current and next sprite.
 */
using UnityEngine;
using UnityEngine.UI;

struct BildSpeicher
{
    public GameObject mySchiene;
    public Image mySchieneBild;
    public Sprite mySprite;
    public Sprite mySpriteNext;
}
