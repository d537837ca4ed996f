/*
 * Holds the shared enums, the PlayerPrefs keys, the swipe threshold and helpers that show or hide
 * a CanvasGroup panel.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Const
{
    public enum SlidDrect {up,down,left,right,invalid};
    public enum Status {mid,over};
    /// <summary>
    /// Field.GetDirect ignores drags shorter than this on both axes.
    /// </summary>
    public const float invalidSlidSize = 60;
    /// <summary>
    /// Being static, this survives scene loads, so the music is started only once per run.
    /// </summary>
    public static bool isBgmOn = false;
    public static string gameModel = "GameModel";
    public static string Bgm = "bgm";
    public static string Sound = "sound";
    public static string bestRecord = "BestRecord";
    
    
    public static void Quit()
    {
        Application.Quit();
    }
    
    public static void ShowUI(CanvasGroup cg)
    {
        cg.alpha = 1;
        cg.interactable = true;
        cg.blocksRaycasts = true;
    }
    
    public static void HideUI(CanvasGroup cg)
    {
        // Hiding also stops clicks and raycasts, not just visibility.
        cg.alpha = 0;
        cg.interactable = false;
        cg.blocksRaycasts = false;
    }
}
