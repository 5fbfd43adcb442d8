/*
 * Runs the title screen. It starts the game with a one-second fade to the next scene in the build
 * order, quits the application, and toggles the options panel. When the panel opens or closes,
 * controller focus moves to the matching button. The controller back action only closes options
 * while they are open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class StartScreen : MonoBehaviour
{
    private InputSystem_Actions inputActions;
    private InputAction back;
    
    [SerializeField] private Image loadingScreen;

    [SerializeField] private GameObject backButton;
    [SerializeField] private GameObject playButton;

    [SerializeField] private GameObject optionsMenu;

    private bool optionsOpen = false;

    /// <summary>
    /// The action asset is created in Awake so OnEnable, which runs after it, can bind to it.
    /// </summary>
    void Awake()
    {
        inputActions = new InputSystem_Actions();
    }

    void OnEnable()
    {
        back = inputActions.Player.ControllerBack;
        back.Enable();
        back.performed += ControllerBack;
    }

    void OnDisable()
    {
        back?.Disable();
        back.performed -= ControllerBack;
    }

    /// <summary>
    /// Back does nothing unless options are open. Options() then toggles them closed.
    /// </summary>
    void ControllerBack(InputAction.CallbackContext context) {
        if (optionsOpen) {
            Options();
        }
    }

    /// <summary>
    /// The loading image is enabled first so the fade coroutine can raise its alpha. Music is
    /// stopped before the scene changes.
    /// </summary>
    public void StartGame() {
        loadingScreen.enabled = true;
        MusicManager.SwitchToMusic("Stop");
        StartCoroutine(FadeOut());
    }

    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// The panel state and the focused button must change together. Opening focuses the back button
    /// and closing focuses the play button, so a controller keeps a selection.
    /// </summary>
    public void Options() {
        optionsOpen = !optionsOpen;
        optionsMenu.SetActive(optionsOpen);
        if (optionsOpen) {
            StartCoroutine(SelectButton(backButton));
        }
        else
        {
            StartCoroutine(SelectButton(playButton));
        }
    }

    /// <summary>
    /// Waits one frame so the newly activated panel exists before it is selected. Clearing the
    /// selection first makes the new selection register even if the same object was selected
    /// before.
    /// </summary>
    IEnumerator SelectButton(GameObject button) {
        yield return null;
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(button);
    }

    /// <summary>
    /// Raises the image's alpha from 0 to 1 over one second; about half a second in, alpha is 0.5.
    /// After that it loads the scene whose build index is one higher than the current one.
    /// </summary>
    IEnumerator FadeOut()
    {
        float duration = 1f;
        float elapsedTime = 0f;
        Color color = loadingScreen.color;
        color.a = 0f;
        loadingScreen.color = color;

        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            color.a = Mathf.Lerp(0f, 1f, elapsedTime / duration);
            loadingScreen.color = color;
            yield return null;
        }

        // Sets full opacity before loading, whatever the last frame's step was.
        color.a = 1f;
        loadingScreen.color = color;

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
}
