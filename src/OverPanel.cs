/*
 * Handles the panel that GamePanel.OnExitClick shows. Continue restarts the game after a game over
 * or otherwise closes the panel, and Back to Menu loads build index 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class OverPanel : MonoBehaviour {

    void Start () {
        GameObject.Find("/Canvas/GamePanel/OverPanel/Continue").GetComponent<Button>().onClick.AddListener(OnContinueClick);
        GameObject.Find("/Canvas/GamePanel/OverPanel/Back to Menu").GetComponent<Button>().onClick.AddListener(OnExitClick);
    }
    
    public void OnContinueClick()
    {
        if (Field.gameStatus == Const.Status.over)
        {
            SceneManager.LoadSceneAsync(1);
        }
        else
        {
            // Resuming undoes what OnExitClick did: the panel is hidden, the buttons are shown and
            // swipes are allowed again.
            Const.HideUI(GameObject.Find("/Canvas/GamePanel/OverPanel").GetComponent<CanvasGroup>());
            Const.ShowUI(GameObject.Find("/Canvas/GamePanel/Buttons").GetComponent<CanvasGroup>());
            GameObject.Find("/Canvas/GamePanel/Field").GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
    }

    public void OnExitClick()
    {
        SceneManager.LoadSceneAsync(0);
    }
}
