// The start: plays Unity's part (Scenes.cs builds what the scene files hold) and runs the game from its start
// screen through a room. Arguments: the weapon to hold (Scimitar, Sai, Mace, Dagger or Bow), then a seed.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

string weaponName = args.Length > 0 ? args[0] : "Scimitar";
if (args.Length > 1) UnityEngine.Random.InitState(int.Parse(args[1]));
Application.quitting += () => Console.WriteLine("Quit: the application quits.");

var start = new StartScene();
string Screen() => $"options menu {(start.optionsMenu.activeSelf ? "open" : "closed")}, " +
    $"selected {EventSystem.current.currentSelectedGameObject?.name ?? "none"}, music playing {start.music.isPlaying}";
Console.WriteLine($"Start screen: {Screen()}");
start.startScreen.Options();
Room.Frames(1);
Console.WriteLine($"Options clicked: {Screen()}");
Host.Press("<Gamepad>/buttonEast");
Room.Frames(1);
Console.WriteLine($"Controller Back: {Screen()}");
start.startScreen.StartGame();
Console.WriteLine($"Play clicked: loading screen shown {start.loadingScreen.enabled}, {Screen()}");
while (SceneManager.GetActiveScene().buildIndex == 0)
{
    Host.Step(0.25f);
    Console.WriteLine($"  loading screen alpha {start.loadingScreen.color.a:F2}");
}
Console.WriteLine($"Active scene: {SceneManager.GetActiveScene().buildIndex}");

RoomManager.currentDepth = 3;
var room = new Room();
EnemyHealth[] enemies =
{
    room.SpawnEnemy(new Vector3(0.8f, 0f, 0f)), room.SpawnEnemy(new Vector3(1f, 0.6f, 0f)), room.SpawnEnemy(new Vector3(1f, -0.6f, 0f))
};
room.Roll();
Input.mousePosition = new Vector3(1100f, 540f, 0f); // the mouse points at the enemies
WeaponAnimationManager weapon = room.Hold(weaponName, Room.weaponNames.First(name => name != weaponName));
room.ShowCards();
Console.WriteLine($"\nHeld weapon card:\n{Room.Text(room.activeCard)}\n\nWeapon to switch to:\n{Room.Text(room.switchCard)}");
Console.WriteLine($"\nPause menu card:\n{Room.Text(room.pauseCard)}\n");

for (int swing = 1; swing <= 60 && enemies.Any(enemy => enemy); swing++)
{
    Room.Swing(weapon);
    Console.WriteLine($"Attack {swing}: " + string.Join("; ", enemies.Select((enemy, i) =>
        $"enemy {i + 1} last hit {enemy.gameObject.GetComponentInChildren<TextMeshProUGUI>().text}, " +
        $"health {enemy.health:F1}{(enemy ? "" : " (dead)")} [{string.Join(", ", enemy.enemyEffects)}]")));
    if (!enemies[0]) PlayerPrefs.SetInt("MouseDisabled", 1); // then the player aims with a controller
    if (swing % 3 == 0 || weaponName == "Bow") Room.ReturnToIdle(weapon);
}
Room.Frames(1);
Console.WriteLine($"\n{room.enemiesKilledText.text}\n{room.timePlayedText.text}");
Application.Quit();
