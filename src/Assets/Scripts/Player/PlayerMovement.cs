/*
 * Fields for the held and switching weapons, the empower icon and a speed state.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public GameObject activeWeapon;
    public CardName activeWeaponInformation;
    public GameObject switchingWeapon;
    public GameObject empowerIcon;
    public int speedState;
}
