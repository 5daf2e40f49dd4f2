/*
 * Keeps a lazily created on-screen log that survives scene loads. Print calls add text lines to a
 * list with a size cap. While display is on, OnGUI draws the lines inside a margin along with a
 * sampled frame rate. Show, Hide and Switch turn display on and off, and Switch is limited by a
 * timestamp. Close destroys the shared instance, so the next Instance access builds a new one.
 */
namespace ElriNex
{
  using System.Collections.Generic;
  using UnityEngine;
  
  public class ScreenDebug : MonoBehaviour
  {
    #region Constants and static fields
    
    private const int MAX_DEBUG_SIZE = 40;
    
    private const float NEXT_SWITCH_DELAY = 1f;
    
    private const float MARGIN = 0.05f;
    
    private static ScreenDebug instance;
    #endregion
    
    #region Public properties
    
    /// <summary>
    /// The first access creates a host GameObject, adds the component, sets defaults through Init
    /// and keeps the object across scene loads. Later accesses return the same component until
    /// Close clears it.
    /// </summary>
    public static ScreenDebug Instance
    {
      get
      {
        if (instance == null)
        {
          GameObject obj = new GameObject("Screen debug");
          instance = obj.AddComponent<ScreenDebug>();
          instance.Init();
          DontDestroyOnLoad(obj);
        }
        return instance;
      }
    }
    
    public Color Color
    {
      get
      {
        return this.color;
      }
      set
      {
        this.color = value;
      }
    }
    #endregion
    
    #region Fields
    /// <summary>
    /// The oldest line sits at index 0. The list is created by whichever of Print, Show or Str runs
    /// first.
    /// </summary>
    private List<string> debugStrs;
    
    private int debugSize;
    
    private int prevFps;
    
    private bool showDebug;
    
    private float nextSwitchDelay;
    
    private Color color;
    #endregion
    
    #region Private properties
    
    /// <summary>
    /// Each line is followed by a newline, so lines "a" and "b" give "a\nb\n".
    /// </summary>
    private string Str
    {
      get
      {
        if (this.debugStrs == null)
        {
          this.debugStrs = new List<string>();
          return string.Empty;
        }
        string str = string.Empty;
        for (int i = 0; i < this.debugStrs.Count; i++)
        {
          str = str + this.debugStrs[i] + "\n";
        }
        return str;
      }
    }
    #endregion
    #region Methods
    
    private void Init()
    {
      this.debugSize = MAX_DEBUG_SIZE;
      this.nextSwitchDelay = -1f;
      this.color = Color.white;
    }
    
    public void Print(string str)
    {
      if (this.debugStrs == null)
      {
        this.debugStrs = new List<string>();
      }
      // Only the oldest line is dropped, so with the default cap of 40 the 41st print removes the
      // first line.
      if (this.debugStrs.Count == this.debugSize)
      {
        this.debugStrs.RemoveAt(0);
      }
      this.debugStrs.Add(str);
    }
    
    public void Print(float value)
    {
      this.Print(value.ToString());
    }
    
    public void Print(int value)
    {
      this.Print(value.ToString());
    }
    
    private void OnGUI()
    {
      if (!this.showDebug)
      {
        return;
      }
      // The margin is 5% of screen width and applies to all sides: on a 1000x600 screen the log
      // fills a 900x500 area at (50, 50).
      float w = Screen.width * MARGIN;
      GUI.contentColor = this.color;
      GUI.Label(new Rect(w, w, Screen.width - 2f * w, Screen.height - 2f * w), this.Str);
      // The rate is resampled every fifth frame from that frame's delta time, so 0.02 s shows 50.
      // The last value is redrawn between samples.
      if (Time.frameCount % 5 == 0)
      {
        this.prevFps = (int)(1f / Time.deltaTime);
      }
      int size = 30;
      GUI.Label(new Rect(Screen.width - 20, 0f, size, size), this.prevFps.ToString());
    }
    
    public void Show(int debugSize = 0)
    {
      if (this.debugStrs == null)
      {
        this.debugStrs = new List<string>();
      }
      this.showDebug = true;
      // A size of zero or less falls back to 40. Shrinking the cap trims the oldest lines at once,
      // so Print's equality check keeps holding.
      this.debugSize = debugSize > 0 ? debugSize : MAX_DEBUG_SIZE;
      while (this.debugStrs.Count > this.debugSize)
      {
        this.debugStrs.RemoveAt(0);
      }
    }
    
    public void Hide()
    {
      this.showDebug = false;
    }
    
    public void Switch()
    {
      // nextSwitchDelay holds the time the next switch is allowed from, as OnGUI runs more than
      // once a frame and can't count the delay down.
      if (Time.time < this.nextSwitchDelay)
      {
        return;
      }
      // A toggle at time 3.2 blocks further toggles until 4.2.
      this.nextSwitchDelay = Time.time + NEXT_SWITCH_DELAY;
      if (this.showDebug)
      {
        this.Hide();
      }
      else
      {
        this.Show();
      }
    }
    
    public void Close()
    {
      if (instance != null)
      {
        // This acts on the static instance, which need not be this component.
        Destroy(instance.gameObject);
        instance = null;
      }
    }
    
    private void OnApplicationQuit()
    {
      this.Close();
    }
    #endregion
  }
}
