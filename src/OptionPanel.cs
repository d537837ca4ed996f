/*
 * Drives the option panel: it wires the back button, the board-size dropdown and the two volume
 * sliders, and restores their saved values. Every change is written to PlayerPrefs and to the
 * persistent AudioManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionPanel : MonoBehaviour {
    public Sprite bgmOnIcon,bgmOffIcon,soundOnIcon,soundOffIcon;
    public Image bgmIcon,soundIcon;
    CanvasGroup cg;

    void Start()
    {
        cg = GameObject.Find("/Canvas/OptionPanel").GetComponent<CanvasGroup>();

        GameObject.Find("/Canvas/OptionPanel/Back").GetComponent<Button>().onClick.AddListener(OnSettingBackClick);
        GameObject.Find("/Canvas/OptionPanel/Model").GetComponent<Dropdown>().onValueChanged.AddListener((int n) =>{OnSelectModel(n);});
        GameObject.Find("/Canvas/OptionPanel/Bgm").GetComponent<Slider>().onValueChanged.AddListener((float f)=>{OnSetBgm(f);});
        GameObject.Find("/Canvas/OptionPanel/Sound").GetComponent<Slider>().onValueChanged.AddListener((float f)=>{OnSetSound(f);});
        
        bgmIcon = GameObject.Find("/Canvas/OptionPanel/Bgm/Icon").GetComponent<Image>();
        soundIcon = GameObject.Find("/Canvas/OptionPanel/Sound/Icon").GetComponent<Image>();

        // Const.isBgmOn outlives scene loads, so the music starts only the first time this panel
        // loads.
        if( !Const.isBgmOn )
        {
            AudioManager.instance.PlayBgm( AudioManager.instance.bgm.clip );
            Const.isBgmOn = true;
        }

        // Setting these values calls the listeners added above when a value changes, which applies
        // the saved volumes. The sliders default to 60, a volume of 0.6.
        GameObject.Find("/Canvas/OptionPanel/Model").GetComponent<Dropdown>().value = PlayerPrefs.GetInt(Const.gameModel, 0);
        GameObject.Find("/Canvas/OptionPanel/Bgm").GetComponent<Slider>().value = PlayerPrefs.GetFloat(Const.Bgm, 60);
        GameObject.Find("/Canvas/OptionPanel/Sound").GetComponent<Slider>().value = PlayerPrefs.GetFloat(Const.Sound, 60);


    }
    
    public void OnSelectModel(int n)
    {
        // The size is read only when the game scene's Field initialises, so it takes effect in the
        // next game.
        PlayerPrefs.SetInt(Const.gameModel, n);

        
    }

    public void OnSettingBackClick()
    {
        Const.HideUI(cg);
    }

    public void OnSetBgm(float f)
    {
        // At 0 the icon switches to the off sprite. The value is divided by 100 for the volume, so
        // 60 gives 0.6.
        if (f == 0 ) 
        {
            bgmIcon.sprite = bgmOffIcon;
        }
        else
        {
            bgmIcon.sprite = bgmOnIcon;
        }
        PlayerPrefs.SetFloat(Const.Bgm, f);
        AudioManager.instance.bgm.volume = f / 100;
    }

    public void OnSetSound(float f)
    {
        // This works like OnSetBgm, but for the effects source that Number plays on merges.
        if (f == 0)
        {
            soundIcon.sprite = soundOffIcon;
        }
        else
        {
            soundIcon.sprite = soundOnIcon;
        }
        PlayerPrefs.SetFloat(Const.Sound, f);
        AudioManager.instance.sound.volume = f / 100;
    }
}
