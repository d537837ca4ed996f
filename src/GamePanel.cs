/*
 * Holds the score, the saved best record and the game screen's buttons as static state, so Field
 * and Number reach them without a reference. Awake finds the labels and buttons by fixed scene
 * paths and wires Exit, Restart and Back. Back rebuilds the board from Field's snapshot, Exit and
 * game over share one panel, and Restart reloads the game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GamePanel : MonoBehaviour {
    public static int score;
    public static int bestRecord;
    public static Text showScore;
    public static Text showBestRecord;
    public static Text text;
    public static CanvasGroup backCg;


	void Awake () {
        score = 0;
        bestRecord = PlayerPrefs.GetInt( Const.bestRecord ,0);
        showScore = GameObject.Find( "/Canvas/GamePanel/Score/Score").GetComponent<Text>();
        showBestRecord = GameObject.Find("/Canvas/GamePanel/BestRecord/Score").GetComponent<Text>();
        showBestRecord.text = bestRecord.ToString();
        text = GameObject.Find( "/Canvas/GamePanel/OverPanel/Text").GetComponent<Text>();
        GameObject.Find("/Canvas/GamePanel/Buttons/Exit").GetComponent<Button>().onClick.AddListener( OnExitClick );
        GameObject.Find("/Canvas/GamePanel/Buttons/Restart").GetComponent<Button>().onClick.AddListener(OnRestartClick);
        GameObject.Find("/Canvas/GamePanel/Buttons/Back").GetComponent<Button>().onClick.AddListener( OnBackClick );
        backCg = GameObject.Find("/Canvas/GamePanel/Buttons/Back").GetComponent<CanvasGroup>();
        // Back stays disabled until a move has made a snapshot; Field.SetFieldOn enables it.
        backCg.interactable = false;
    }
    
    public static void AddScore( int n)
    {
        score += n;
        showScore.text = score.ToString();
        // The best record is saved the moment the score passes it, not at the end of the game.
        if(score > bestRecord)
        {
            SetBestRecord(score);
        }
    }

    public static void SetBestRecord(int n)
    {
        bestRecord = n;
        PlayerPrefs.SetInt(Const.bestRecord, bestRecord);
        showBestRecord.text =  n.ToString();
    }
    
    public static void OnBackClick()
    {
        // Every cell is rebuilt from oldNum. Any current tile is destroyed, and where the snapshot
        // holds a value, a fresh Number is made and set to it; st and num are copied alongside.
        for( int i = 0; i < Field.fieldSize; i ++ )
        {
            for( int j = 0; j < Field.fieldSize; j ++ )
            {
                Transform number = Field.grids[i][j].transform.Find("Number(Clone)");
                if( Field.oldNum[i][j] > 0 )
                {
                    if( number != null )
                    {
                        Destroy(number.gameObject);
                    }
                    // SetNumber replaces the random value Number.Awake picked, and the new tile
                    // grows in from zero size.
                    Instantiate( GameObject.Find("/Canvas/GamePanel/Field").GetComponent<Field>().prefabsNum , Field.grids[i][j].transform).GetComponent<Number>().SetNumber( Field.oldNum[i][j] );
                    Field.st[i][j] = true;
                }
                else
                {
                    if( number != null)
                    {
                        Destroy(number.gameObject);
                    }
                    Field.st[i][j] = false;
                }
                Field.num[i][j] = Field.oldNum[i][j];
            }
        }
        // Only one step can be undone, since the next move enables Back again. UpdateGameStatus
        // then recomputes the open directions for the restored board.
        backCg.interactable = false;
        GameObject.Find("/Canvas/GamePanel/Field").GetComponent<Field>().UpdateGameStatus();
    }
    
    public static void OnRestartClick()
    {
        SceneManager.LoadSceneAsync(1);
    }
    
    public static void OnExitClick()
    {
        // One panel serves both game over and a chosen exit. Field.gameStatus picks the message,
        // and OverPanel's Continue reads it again to choose between restarting and resuming.
        if(Field.gameStatus == Const.Status.over)
        {
            text.text = "Game Over !\nScore: " + score.ToString();
        }
        else
        {
            text.text = "Are You Exit ?";
        }
        Const.ShowUI( GameObject.Find("/Canvas/GamePanel/OverPanel").GetComponent<CanvasGroup>() );
        Const.HideUI( GameObject.Find("/Canvas/GamePanel/Buttons").GetComponent<CanvasGroup>() );
        // Blocking raycasts on the field stops swipes while the panel is up.
        GameObject.Find("/Canvas/GamePanel/Field").GetComponent<CanvasGroup>().blocksRaycasts = false;
    }
}
