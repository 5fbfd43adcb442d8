/*
 * Keeps run totals as statics; timePlayed grows by each frame's deltaTime.
 */
using UnityEngine;

public class RoomManager : MonoBehaviour
{
    public static int enemiesKilled;
    public static float timePlayed;
    public static int currentDepth;

    void Update()
    {
        timePlayed += Time.deltaTime;
    }
}
