/*
 * Shows total play time from the shared timer as minutes and seconds, refreshed every frame.
 */
using UnityEngine;
using TMPro;

public class TimePlayed : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;

    void Update()
    {
        // Rounds to whole seconds first: 125.6 becomes 126, shown as 2m 6s.
        int totalSeconds = Mathf.RoundToInt(RoomManager.timePlayed);
        int minutes = totalSeconds / 60;
        int seconds = totalSeconds % 60;

        text.text = $"Time Played: {minutes}m {seconds}s";
    }
}
