/*
 * Shows the running count of killed enemies, rewritten every frame from the shared counter.
 */
using UnityEngine;
using TMPro;

public class EnemiesKilled : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;

    void Update()
    {
        text.text = $"Enemies Killed: {RoomManager.enemiesKilled}";
    }
}
