/*
 * Wires the main menu's buttons, found by scene path: Start loads build index 1, Option shows the
 * option panel, and Exit quits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuPanel : MonoBehaviour {
    private CanvasGroup optionPanel;
    
	void Start () {
        optionPanel = GameObject.Find("/Canvas/OptionPanel").GetComponent<CanvasGroup>();

        GameObject.Find("/Canvas/MenuPanel/Buttons/Exit").GetComponent<Button>().onClick.AddListener( Const.Quit );
        GameObject.Find("/Canvas/MenuPanel/Buttons/Option").GetComponent<Button>().onClick.AddListener(OnSettingClick);
        GameObject.Find("/Canvas/MenuPanel/Buttons/Start").GetComponent<Button>().onClick.AddListener(OnStartClick);
	}
    
    public void OnStartClick()
    {
        // Build index 1 is the same scene that Restart and Continue reload.
        SceneManager.LoadSceneAsync(1);
    }

    public void OnSettingClick()
    {
        Const.ShowUI(optionPanel);
    }
}
