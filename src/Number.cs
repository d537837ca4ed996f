/*
 * Each tile picks a random starting value when created and then animates itself every frame. It
 * slides to its parent's centre and grows to its parent's size. On landing after a move, it either
 * settles under its target cell or absorbs the tile already there. Field gives it the target cell
 * and value, and SetNumber keeps its text and colour in step.
 */
using UnityEngine;
using UnityEngine.UI;


public class Number : MonoBehaviour {
    //显示数字
    public Image bg;
    public Text number;
    public RectTransform position;
    /// <summary>
    /// father is the cell the tile moves into, and targetNumber is the value it shows on arrival;
    /// Field sets both before detaching the tile.
    /// </summary>
    public GameObject father;
    public int targetNumber;
    public bool isMerge;

    //颜色数组
    public Color[] colors = {
            new Color( 238/255f,  228/255f,  218/255f ,0 ),       //2
            new Color( 237/255f,  224/255f,  200/255f,0 ),       //4
            new Color( 242/255f,  177/255f,  121/255f,0 ),       //8
            new Color( 245/255f,  149/255f,   99/255f,0 ),       //16
            new Color( 246/255f,  124/255f,   95/255f,0 ),       //32
            new Color( 246/255f,   94/255f,   59/255f,0 ),       //64
            new Color( 237/255f,  207/255f,  114/255f,0 ),       //128
            new Color( 237/255f,  204/255f,   97/255f,0 ),       //256
            new Color( 237/255f,  200/255f,   80/255f,0 ),       //512
            new Color( 237/255f,  197/255f,   63/255f,0 ),       //1024
            new Color( 237/255f,  194/255f,   46/255f,0 ),       //2048
            new Color( 60/255f,  58/255f,   50/255f,0 ),       //4096
            new Color( 0,  0,   0,0 ) ,      //8192
            new Color( 0,  0,   0,0 ),      //16384
            new Color( 0,  0,   0,0 )       //32768
        };

	void Awake ()
    {
        bg = GetComponent<Image>();
        number = transform.Find("Text").GetComponent<Text>();
        // Range(0, 7) gives 0 to 6: 0 makes an 8 (1 in 7), 1 or 2 make a 4 (2 in 7), and 3 to 6
        // make a 2 (4 in 7).
        int t = Random.Range(0, 7);
        if( t == 0)
        {
            t = 3;
        }
        else if( t < 3)
        {
            t = 2;
        }
        else
        {
            t = 1;
        }
        bg.color = colors[ t - 1];
        number.text = Mathf.Pow(2,t).ToString();
        position = GetComponent<RectTransform>();
        // The size starts at zero so the tile grows into its cell.
        position.sizeDelta = Vector2.zero;
        isMerge = false;
	}

    void Update()
    {
        if( position.localPosition != Vector3.zero )
        {
            // The tile moves 2400 units per second toward its parent's centre, whatever the frame
            // rate.
            position.localPosition = Vector3.MoveTowards(position.localPosition, Vector3.zero, 40f*Time.deltaTime*60);
        }
        else if( transform.parent.gameObject.name == "tmp" )
        {
            // On arrival under tmp, a tile already in the target cell means a merge. That tile is
            // destroyed, a sound plays, and the score gains half the merged value, so two 4s
            // merging into 8 add 4.
            Transform child = father.transform.Find("Number(Clone)");
            if ( child != null)
            {
                isMerge = true;
                position.sizeDelta *= 1.25f;
                Destroy(child.gameObject);
                AudioManager.instance.PlaySound( AudioManager.instance.sound.clip );
                GamePanel.AddScore( targetNumber >> 1 );
            }
            GameObject Tmp = transform.parent.gameObject;
            transform.SetParent(father.transform);
            SetNumber( targetNumber );
            Destroy( Tmp );
        }

        // A normal tile grows to its cell size at 1620 units per second. A merged tile first pops
        // to 1.25 times its size and shrinks back at 210 per second, clearing isMerge once it
        // fits.
        if (transform.parent.gameObject.name != "tmp" && position.sizeDelta != position.transform.parent.GetComponent<RectTransform>().sizeDelta && !isMerge)
        {
            position.sizeDelta =  Vector2.MoveTowards(position.sizeDelta, position.transform.parent.GetComponent<RectTransform>().sizeDelta, 27f * Time.deltaTime * 60);
        }

        if ( isMerge && position.sizeDelta != position.transform.parent.GetComponent<RectTransform>().sizeDelta )
        {
            position.sizeDelta = Vector2.MoveTowards(position.sizeDelta, position.transform.parent.GetComponent<RectTransform>().sizeDelta, 3.5f * Time.deltaTime * 60);
        }
        else if (isMerge)
        {
            isMerge = false;
        }
    }

    //获取数字
    public int GetNumber()
    {
        // The displayed text is the only store of the tile's value.
        return int.Parse(number.text);
    }

    //设置数字
    public void SetNumber( int t )
    {
        // t must be a power of two, at least 2: the loop halves it down to 2, so 8 -> 4 -> 2 gives
        // n = 2.
        number.text = t.ToString();
        int n = 0;
        while( t != 2)
        {
            n += 1;
            t = t >>1;
        }
        //修改颜色
        bg.color = colors[n];
    }
}
