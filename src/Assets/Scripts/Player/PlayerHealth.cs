/*
 * Holds the player's health values as statics and spawns the empowered attack where the player
 * stands.
 */
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
    public static float baseHealth = 100f;
    public static float health = baseHealth;
    public static float evadeChance;

    [SerializeField] private GameObject empoweredAttack;

    public void EmpowerAttack()
    {
        Instantiate(empoweredAttack, transform.position, Quaternion.identity);
    }
}
