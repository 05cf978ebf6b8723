/*
 * Mirrors Unity log messages into an on-screen text panel, colour-coded by log type. The panel is
 * toggled by a key press or by an exact number of simultaneous touches. HandleLog appends each
 * entry to a buffer string that keeps growing until Clear, and ShowHide switches the Text between
 * that buffer and empty. With auto-pause on, showing the panel saves Time.timeScale in
 * oldTimeScale and sets it to zero, and hiding restores it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameConsole : MonoBehaviour
{

    public KeyCode keycode;
    public GameObject panelConsole; // Panel to display the console
    public Text text; // Area where logs get written
    public Text textAutoScroll;
    public Text textAutoPause;
    private bool bShow = false; // Visibility
    private bool bAutoScroll = false;
    private bool bAutoPause = false;
    private float oldTimeScale;
    private string buffer = string.Empty;
    public Scrollbar scrollbar;

    /// <summary>
    /// Exact touch count that toggles the console; with 5, four or six fingers do nothing.
    /// </summary>
    public int touchRequiered = 5;
    /// <summary>
    /// Set while the count differs, so holding the fingers down toggles once, not every frame.
    /// </summary>
    bool bTouchReleased;

    public void Awake()
    {
        // Keeps this object, and so the log buffer, across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        SetAutoPauseText();
        SetAutoScrollText();
        panelConsole.SetActive(bShow);
    }
    // checking for new logs
    void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }
    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    void Update()
    {
        if(UnityEngine.Input.touchCount == touchRequiered)
        {
            if(bTouchReleased)
            {
                bTouchReleased = false;
                ShowHide();
            }
        }
        else
        {
            bTouchReleased = true;
        }
        if (Input.GetKeyDown(keycode))
        {
            ShowHide();
        }
    }

    public void Clear() {
        buffer = string.Empty;
        text.text = buffer;
        // Recomputes the Text height now so the scroll content shrinks before the scrollbar is
        // reset.
        text.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        scrollbar.value = 0;
    }

    public void ShowHide() {
        bShow = !bShow;
        panelConsole.SetActive(bShow);
        if (bAutoPause) {
            if (bShow) {
                // Saved so hiding restores it, e.g. a 0.5 slow-motion scale returns to 0.5 rather
                // than 1.
                oldTimeScale = Time.timeScale;
                Time.timeScale = 0;
            }
            else {
                Time.timeScale = oldTimeScale;
            }
        }
        if (!bShow) {
            text.text = string.Empty;
        }
        else {
            text.text = buffer;
        }
        text.GetComponent<ContentSizeFitter>().SetLayoutVertical();
    }

    public void FlipAutoScroll() {
        bAutoScroll = !bAutoScroll;
        SetAutoScrollText();
    }

    void SetAutoScrollText() {
        if (bAutoScroll) {
            textAutoScroll.text = "AutoScroll\nON";
        }
        else {
            textAutoScroll.text = "AutoScroll\nOFF";
        }
    }

    public void FlipAutoPause() {
        bAutoPause = !bAutoPause;
        SetAutoPauseText();
        if (bAutoPause && bShow) {
            // Turning auto-pause on pauses at once while the panel is visible; else ShowHide pauses.
            oldTimeScale = Time.timeScale;
            Time.timeScale = 0;
        }
        else if (bShow) {
            Time.timeScale = oldTimeScale;
        }
    }

    void SetAutoPauseText() {
        if (bAutoPause) {
            textAutoPause.text = "AutoPause\nON";
        }
        else {
            textAutoPause.text = "AutoPause\nOFF";
        }
    }




    void HandleLog(string message, string stackTrace, LogType type)
    {
        if (type == LogType.Log || type == LogType.Assert) {
            // Opens a rich-text colour tag: white for Log and Assert, red for Error and Exception,
            // yellow for Warning.
            buffer += "<color=#ffffffff>";
        }
        else if (type == LogType.Error || type == LogType.Exception) {
            buffer += "<color=#ff0000ff>";
        }
        else if (type == LogType.Warning){
            buffer += "<color=#ffff00ff>";
        }
        
        // Each entry is the message, a newline, the stack trace and the closing colour tag.
        buffer = buffer + message + "\n" + stackTrace + "</color>\n";
        text.text = buffer;
        text.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        // Cancels a scroll still pending from an earlier log, so at most one runs.
        StopCoroutine("PlaceScrollbar");
        if (bAutoScroll) {
            StartCoroutine("PlaceScrollbar");
        }
    }
    private IEnumerator PlaceScrollbar() {
        // Waits a frame so layout has resized the content before moving the scrollbar.
        yield return null;
        scrollbar.value = 0f;
        yield return null;
    }


}
