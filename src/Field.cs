/*
 * Runs the sliding-tile board. It builds a square grid of cell objects and keeps the static arrays
 * grids, st and num, which GamePanel also reads and writes. A press and release become one move:
 * the board is saved for undo, st and num are updated at once, and each moved tile's Number is
 * handed to a temporary parent to animate. After 0.5 s a new tile is added and input returns.
 * Every new tile recomputes which directions can change the board, and the game ends when none
 * can.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class Field : MonoBehaviour {
    public static Vector2 screenSize;
    public static RectTransform field;
    public GameObject prefabsGrid;
    public GameObject prefabsNum;
    /// <summary>
    /// These are row and column offsets in the order up, down, left, right. UpdateGameStatus casts
    /// the loop index k to Const.SlidDrect, so this order must match the enum; for example, k = 0
    /// gives dx -1 (the row above), which is flagged as up.
    /// </summary>
    private int[] dx = new int[] { -1, 1, 0, 0 };
    private int[] dy = new int[] { 0, 0, -1, 1 };
    public static int fieldSize;
    /// <summary>
    /// This is a copy of num taken before the latest move, read by GamePanel.OnBackClick to undo
    /// it.
    /// </summary>
    public static int[][] oldNum;
    public static int oldScore;
    public static int oldBestRecord;
    /// <summary>
    /// grids, st and num are indexed [first][second] in the same way, and num holds 0 wherever st
    /// is false.
    /// </summary>
    public static GameObject[][] grids;
    public static bool[][] st;
    public static int[][] num;

    public static Const.Status gameStatus;
    
    EventTrigger eventTrigger;
    Vector3 pointer;
    
    //检查是否能够继续进行游戏
    private Dictionary<Const.SlidDrect, bool> validOp;

    void Awake ()
    {
        // oldNum is static and outlives a scene reload, so it is cleared here to be rebuilt at the
        // new board size.
        oldNum = null;
        validOp = new Dictionary<Const.SlidDrect, bool>();
        // One flag per direction: true when a slide that way would change the board. AddNum in
        // InitField recomputes them before the first swipe.
        validOp[Const.SlidDrect.up] = validOp[Const.SlidDrect.down] = validOp[Const.SlidDrect.left] = validOp[Const.SlidDrect.right] = false;
        gameStatus = Const.Status.mid;
        InitField();
        InitSlideListener();
    }

    //初始化
    public void InitField()
    {
        screenSize = GameObject.Find("/Canvas").GetComponent<RectTransform>().sizeDelta;
        // The saved dropdown index picks the side length: index 0 gives 4x4 and index 1 gives 5x5.
        fieldSize = PlayerPrefs.GetInt(Const.gameModel, 0) + 4;
        //格子容器
        grids = new GameObject[fieldSize][];
        for (int i = 0; i < fieldSize; i++)
        {
            grids[i] = new GameObject[fieldSize];
        }
        //判断格子是否有数字
        st = new bool[fieldSize][];
        for (int i = 0; i < fieldSize; i++)
        {
            st[i] = new bool[fieldSize];
        }
        //记录格子中的数字
        num = new int[fieldSize][];
        for (int i = 0; i < fieldSize; i++)
        {
            num[i] = new int[fieldSize];
        }

        //生成格子背景
        field = GameObject.Find("/Canvas/GamePanel/Field").GetComponent<RectTransform>();
        // The field is a square 93% of the canvas width, and the spacing is a tenth of one cell's
        // share. For a 1000-wide canvas and fieldSize 4: the side is 930, spacing 23.25, and each
        // cell 930/4.1 - 23.25, about 203.6.
        field.sizeDelta = new Vector2( screenSize.x * 93/100, screenSize.x * 93/100);
        var g = field.gameObject.GetComponent<GridLayoutGroup>();
        g.spacing = field.sizeDelta / fieldSize / 10;
        g.cellSize = field.sizeDelta / ( fieldSize + 0.1f ) - g.spacing;

        for (int i = 0; i < fieldSize; i++)
        {
            for (int j = 0; j < fieldSize; j++)
            {
                grids[i][j] = Instantiate(prefabsGrid, field);
            }
        }
        // The first tile is added here, and AddNum fills validOp as it does so.
        AddNum();
    }
    
    private bool InField( int x, int y )
    {
        if( x >= 0 && x < fieldSize && y >= 0 && y < fieldSize )
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    //更新游戏状态
    public void UpdateGameStatus()
    {
        // The flags are rebuilt from scratch on every call.
        validOp[Const.SlidDrect.up] = validOp[Const.SlidDrect.down] = validOp[Const.SlidDrect.left] = validOp[Const.SlidDrect.right] = false;

        for( int i = 0; i < fieldSize; i ++ )
        {
            for( int j = 0; j < fieldSize; j ++ )
            {
                if( st[i][j] )
                {
                    for( int k = 0; k < 4; k++)
                    {
                        // A direction is open when the neighbour that way holds an equal value (a
                        // merge) or any cell along that ray is empty (a slide). Empty cells hold
                        // 0, so the equality test only matches real tiles.
                        int x = i + dx[k], y = j + dy[k];
                        if( InField(x,y) && num[x][y] == num[i][j] )
                        {
                            validOp[ (Const.SlidDrect)k ] = true;
                        }
                        for( ; InField(x,y) ; x += dx[k], y += dy[k] )
                        {
                            if ( !st[x][y] )
                            {
                                validOp[ (Const.SlidDrect)k ] = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        
        // With no flag set, the status becomes over and the exit panel shows the final score.
        bool canMove = false;

        foreach( KeyValuePair< Const.SlidDrect, bool> item in validOp)
        {
            if (item.Value)
            {
                canMove = true;
            }
        }
        if (!canMove)
        {
            gameStatus = Const.Status.over;
            GamePanel.OnExitClick();
        }
    }

    //添加数字
    private void AddNum()
    {
        // A random start, then a forward probe with wrap-around to the next empty cell. For
        // fieldSize 4, t = 14 is [3][2]; if that is taken, the probe tries 15, then 0. The probe
        // only stops on an empty cell, so callers must leave one.
        int t = Random.Range(0, fieldSize * fieldSize);
        while( st[t/fieldSize][t% fieldSize] )
        {
            t = ( t + 1 ) % ( fieldSize*fieldSize );
        }
        //添加数字
        Instantiate( prefabsNum, grids[t/fieldSize][t% fieldSize].transform );
        num[t/fieldSize][t % fieldSize] = GetNumber( grids[t / fieldSize][t % fieldSize]);
        st[t/ fieldSize][t % fieldSize] = true;

        // Recomputing after every new tile lets a freshly filled board end the game.
        UpdateGameStatus();
    }
    
    //滑动回调
    /*************************************************************************/
    //设置滑动回调

    public void InitSlideListener()
    {
        // Only press and release are hooked; the drag is judged from the two pointer positions
        // alone.
        eventTrigger = gameObject.AddComponent<EventTrigger>();
        
        EventTrigger.Entry pointerDown = new EventTrigger.Entry();
        pointerDown.eventID = EventTriggerType.PointerDown;
        pointerDown.callback = new EventTrigger.TriggerEvent();
        pointerDown.callback.AddListener((data) => { OnPointerDown(); });
        
        EventTrigger.Entry pointerUp = new EventTrigger.Entry();
        pointerUp.eventID = EventTriggerType.PointerUp;
        pointerUp.callback = new EventTrigger.TriggerEvent();
        pointerUp.callback.AddListener((data) => { OnPointerUp(); });

        eventTrigger.triggers.Add(pointerDown);
        eventTrigger.triggers.Add(pointerUp);
    }

    //按下
    public void OnPointerDown()
    {
        pointer = Input.mousePosition;
    }

    //松开
    public void OnPointerUp()
    {
        // Releases shorter than the threshold do nothing.
        Const.SlidDrect direct = this.GetDirect();
        if (direct == Const.SlidDrect.invalid) return;
        this.MoveGrids( direct );
    }
    
    //获取滑动方向
    public Const.SlidDrect GetDirect()
    {
        // pointer is overwritten with the drag vector, so this must run once per press. The larger
        // axis wins, with screen y pointing up: (100, -30) gives right, and equal lengths fall to
        // the vertical case.
        pointer = Input.mousePosition - pointer;
        if( Mathf.Abs( pointer.x ) < Const.invalidSlidSize && Mathf.Abs( pointer.y ) < Const.invalidSlidSize )
        {
            return Const.SlidDrect.invalid;
        }
        else if (Mathf.Abs(pointer.x) > Mathf.Abs(pointer.y))
        {
            if (pointer.x > 0) return Const.SlidDrect.right;
            else return Const.SlidDrect.left;
        }
        else
        {
            if (pointer.y > 0) return Const.SlidDrect.up;
            else return Const.SlidDrect.down;
        }
    }
    /*************************************************************************/
    //移动格子
    public void MoveGrids( Const.SlidDrect direct)
    {
        // Swipes that would change nothing are dropped, so no tile is added and the previous
        // snapshot is kept.
        if (direct == Const.SlidDrect.invalid || !validOp[direct]) return;
        //保存局面信息
        if ( oldNum == null )
        {
            oldNum = new int[fieldSize][];
            for ( int i = 0; i < fieldSize; i++)
            {
                oldNum[i] = new int[fieldSize];
            }
        }
        // The copy is taken before any change, so Back restores the board exactly as it was before
        // this swipe.
        for( int i = 0; i < fieldSize; i ++ )
        {
            for( int j = 0; j < fieldSize; j ++ )
            {
                oldNum[i][j] = num[i][j]; 
            }
        }
        oldScore = GamePanel.score;
        oldBestRecord = GamePanel.bestRecord;

        //记录是否合并过
        bool[][] vis  = new bool[fieldSize][];
        for (int i = 0; i != fieldSize; i++)
        {
            vis[i] = new bool[fieldSize];
        }
        //设置按钮
        GameObject.Find("/Canvas/GamePanel/Field").GetComponent<CanvasGroup>().blocksRaycasts = false;

        int xs = 0, xl = 0, xstep = 0, ys = 0, yl = 0, ystep =0;
        // The scan starts on the line next to the target wall and walks away from it, so each tile
        // meets cells that have already settled. The wall line itself cannot move, hence the start
        // at 1 or fieldSize - 2.
        switch (direct)
        {
            case Const.SlidDrect.up:
                {
                    xs = 1;
                    xl = fieldSize;
                    xstep = 1;
                    ys = 0;
                    yl = fieldSize;
                    ystep = 1;
                    break;
                }
            case Const.SlidDrect.down:
                {
                    xs = fieldSize - 2;
                    xl = -1;
                    xstep = -1;
                    ys = 0;
                    yl = fieldSize;
                    ystep = 1;
                    break;
                }
            case Const.SlidDrect.left:
                {
                    xs = 0;
                    xl = fieldSize;
                    xstep = 1;
                    ys = 1;
                    yl = fieldSize;
                    ystep = 1;
                    break;
                }
            case Const.SlidDrect.right:
                {
                    xs = 0;
                    xl = fieldSize;
                    xstep = 1;
                    ys = fieldSize - 2;
                    yl = -1;
                    ystep = -1;
                    break;
                }
        }
        // The outer index i is the column and g the row in every direction; the start, end and
        // step of i change only for left/right, and those of g only for up/down.
        for (int i = ys; i !=yl; i+=ystep)
        {
            for (int g = xs; g != xl; g+=xstep)
            {

                //不处理空格子
                if( st[g][i] )
                {
                    //寻找下一个有效格子
                    int t;
                    if( direct == Const.SlidDrect.up || direct == Const.SlidDrect.down)
                    {
                        // t walks toward the wall from the neighbouring cell and stops at the
                        // first tile or at the wall line, whose index is xs - xstep (0 for up,
                        // fieldSize - 1 for down). The else branch does the same along the second
                        // index.
                        t = g - xstep;
                        while (!st[t][i] && t != xs - xstep) t = t - xstep;
                    }
                    else
                    {
                        t = i - ystep;
                        while (!st[g][t] && t != ys - ystep) t = t - ystep;
                    }
                    
                    //获取当前格子数字
                    int ny, nx;
                    if( direct == Const.SlidDrect.up || direct == Const.SlidDrect.down)
                    {
                        ny = t; nx = i;
                    }
                    else
                    {
                        ny = g; nx = t;
                    }

                    // If the stop cell is empty, the tile slides all the way to the wall.
                    if (!st[ny][nx])
                    {
                        //格子移动
                        st[g][i] = false;
                        st[ny][nx] = true;
                        num[ny][nx] = num[g][i];
                        num[g][i] = 0;
                        // The target value must be set before MoveNumber, which detaches the
                        // Number from grids[g][i] so it can no longer be found there.
                        this.SetTargetNumber(grids[g][i], num[ny][nx]);
                        this.MoveNumber( grids[g][i], grids[ny][nx]);
                    }
                    else if( !vis[ny][nx] && num[ny][nx] == num[g][i])
                    {
                        //格子合并
                        st[g][i] = false;
                        st[ny][nx] = true;
                        vis[ny][nx] = true;
                        // num is doubled at once so that later tiles in this line already see the
                        // merged value; the sprite's text changes only when its animation lands.
                        num[ny][nx] *= 2;
                        num[g][i] = 0;
                        this.SetTargetNumber(grids[g][i], num[ny][nx]);
                        this.MoveNumber(grids[g][i], grids[ny][nx]);
                    }
                    else
                    {
                        // Blocked by a different or already-merged tile: the tile stops one step
                        // back from it, and moves only if that cell is not its current one.
                        if (direct == Const.SlidDrect.up || direct == Const.SlidDrect.down) ny += xstep;
                        else nx += ystep;
                        if( g != ny || i != nx) 
                        {
                            //格子移动
                            st[g][i] = false;
                            st[ny][nx] = true;
                            num[ny][nx] = num[g][i];
                            num[g][i] = 0;
                            this.SetTargetNumber(grids[g][i], num[ny][nx]);
                            this.MoveNumber(grids[g][i], grids[ny][nx]);
                        }
                    }
                } 
            }
        }
        // The 0.5 s delay gives the tile animations time to land before a new tile is added and
        // input returns.
        Invoke("SetFieldOn", 0.5f);
    }

    public void SetFieldOn()
    {
        // The new tile and the game-over check come before input is restored. Back becomes usable
        // only here, once a move has filled oldNum.
        AddNum();
        GameObject.Find("/Canvas/GamePanel/Field").GetComponent<CanvasGroup>().blocksRaycasts = true;
        GamePanel.backCg.interactable = true;
    }

    //移动数字
    public void MoveNumber(GameObject a,GameObject b)
    {
        // The Number is reparented to an object named tmp placed at the target's world position.
        // SetParent keeps world position, so the tile's local offset is the distance still to
        // travel; Number.Update shrinks it to zero and then moves the tile under father.
        // Number.Update relies on the name tmp.
        GameObject Tmp = new GameObject("tmp");
        Tmp.transform.SetParent(GameObject.Find("/Canvas").transform);
        Tmp.transform.position = b.transform.position;
        Tmp.transform.right = b.transform.right;
        Tmp.transform.up = b.transform.up;
        // Tiles are found by the instance name Unity gives a clone of a prefab named Number.
        a.transform.Find("Number(Clone)").GetComponent<Number>().father = b;
        a.transform.Find("Number(Clone)").transform.SetParent(Tmp.transform);
    }

    //获取数字
    public int GetNumber(GameObject a)
    {
        // A cell without a tile yields 0.
        if(a.transform.Find("Number(Clone)") != null)
        {
            return a.transform.Find("Number(Clone)").GetComponent<Number>().GetNumber();
        }
        return 0;
    }

    //设置目标数字
    public void SetTargetNumber( GameObject a, int n )
    {
         a.transform.Find("Number(Clone)").GetComponent<Number>().targetNumber = n;
    }
}
