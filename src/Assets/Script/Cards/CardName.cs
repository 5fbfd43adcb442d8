/*
 * Holds a weapon card's display name and icon prefab, read by the pause menu card.
 */
using UnityEngine;

public class CardName : MonoBehaviour
{
    public string cardName;
    public GameObject cardSprite;
}
