/*
 * Checks the start screen: Play fades in the loading screen and loads scene 1, Options opens the
 * menu, the controller's Back closes it, and Quit quits. The base constructor resets the engine
 * before each test, so every test gets a new StartScene.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class StartScreenTests : GameTest
{
    private readonly StartScene start;

    public StartScreenTests()
    {
        start = new StartScene();
    }

    [Fact]
    public void PlayFadesInTheLoadingScreenStopsTheMusicAndLoadsTheNextScene()
    {
        Assert.True(start.music.isPlaying);
        start.startScreen.StartGame();
        Assert.True(start.loadingScreen.enabled);
        Assert.False(start.music.isPlaying);

        Host.Step(0.5f);
        // The fade takes one second, so the alpha is the elapsed time: 0.5 after half a second.
        Assert.Equal(0.5f, start.loadingScreen.color.a, 3);
        // The scene stays at index 0 until the fade is complete.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);

        Host.Step(0.5f);
        Assert.Equal(1f, start.loadingScreen.color.a);
        Host.Step();
        // The step after full opacity loads scene 1 and destroys the start screen.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(start.startScreen);
    }

    [Fact]
    public void OptionsOpenAndTheControllersBackClosesThemOnlyWhileOpen()
    {
        Host.Press(ControllerBack);
        Host.Step();
        // Back with the menu closed changes nothing, and nothing gets selected.
        Assert.False(start.optionsMenu.activeSelf);
        Assert.Null(EventSystem.current.currentSelectedGameObject);

        start.startScreen.Options();
        Host.Step();
        Assert.True(start.optionsMenu.activeSelf);
        // Opening the options selects the BackButton, so a controller can use it at once.
        Assert.Equal("BackButton", EventSystem.current.currentSelectedGameObject.name);

        Host.Press(ControllerBack);
        Host.Step();
        Assert.False(start.optionsMenu.activeSelf);
        // Closing the menu returns the selection to the play button.
        Assert.Equal(start.playButton, EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void QuitQuitsTheApplication()
    {
        bool quit = false;
        void OnQuit() => quit = true;
        Application.quitting += OnQuit;
        start.startScreen.Quit();
        // The handler is removed before the assert, so it is not left on the static event for
        // later tests.
        Application.quitting -= OnQuit;
        Assert.True(quit);
    }
}
