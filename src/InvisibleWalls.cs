/*
 * Places up to four invisible wall copies around this object's box: left, right, top and bottom.
 * Each wall is sized from the wall prefab's scale and per-side width and height factors.
 * InitiateWalls computes every position and scale. Start calls it once and instantiates only the
 * enabled sides, while OnDrawGizmos reuses the same numbers to draw see-through yellow boxes in
 * the editor. The gameStarted flag stops the gizmo pass from recalculating once play has begun.
 */
using UnityEngine;

public class InvisibleWalls : Script {
    public GameObject invisibleWall;
    public bool addLeft;
    public bool addRight;
    public bool addTop;
    public bool addButtom;
    public float leftWidth = 1;
    public float rightWidth = 1;
    public float topWidth = 1;
    public float buttomWidth = 1;
    public float leftHeight = 1;
    public float rightHeight = 1;
    public float topHeight = 1;
    public float buttomHeight = 1;
    /// <summary>
    /// Slots 0 to 3 hold the left, right, top and bottom walls; a slot stays null when its side is
    /// off.
    /// </summary>
    GameObject[] walls = new GameObject[4];
    Vector3 leftPosition, rightPosition, topPosition, buttomPosition;
    Vector3 leftScale, rightScale, topScale, buttomScale;
    /// <summary>
    /// Stays false until Start, so until then each gizmo pass recomputes the layout and inspector
    /// edits show at once.
    /// </summary>
    bool gameStarted = false;

	// Use this for initialization
	void Start () {
		
        gameStarted = true;
        InitiateWalls();

        if (addLeft)
        {
            walls[0] = (GameObject)Instantiate(invisibleWall, leftPosition, Quaternion.identity);
            walls[0].transform.localScale = leftScale;
        }

        if (addRight)
        {
            walls[1] = (GameObject)Instantiate(invisibleWall, rightPosition, Quaternion.identity);
            walls[1].transform.localScale = rightScale;
        }

        if (addTop)
        {
            walls[2] = (GameObject)Instantiate(invisibleWall, topPosition, Quaternion.identity);
            walls[2].transform.localScale = topScale;
        }

        if (addButtom)
        {
            walls[3] = (GameObject)Instantiate(invisibleWall, buttomPosition, Quaternion.identity);
            walls[3].transform.localScale = buttomScale;
        }
	}

    void InitiateWalls()
    {
        leftScale = invisibleWall.transform.localScale;
        // Left and right walls take this object's z depth so they span its full length; their
        // width and height factors scale the prefab's x and y.
        leftScale.z = Transform.localScale.z;
        leftScale.x *= leftWidth;
        leftScale.y *= leftHeight;

        rightScale = invisibleWall.transform.localScale;
        rightScale.z = Transform.localScale.z;
        rightScale.x *= rightWidth;
        rightScale.y *= rightHeight;

        topScale = invisibleWall.transform.localScale;
        // Top and bottom walls take this object's x extent instead, with their width factor
        // applied along z.
        topScale.x = Transform.localScale.x;
        topScale.z *= topWidth;
        topScale.y *= topHeight;

        buttomScale = invisibleWall.transform.localScale;
        buttomScale.x = Transform.localScale.x;
        buttomScale.z *= buttomWidth;
        buttomScale.y *= buttomHeight;



        // Each wall sits just outside the box at half this object's size plus half the wall's
        // size. For example, an object x scale of 10 and a wall x scale of 1 give an x offset of 5
        // + 0.5 = 5.5. The same rule on y puts each wall's base level with the object's top face.
        leftPosition = Transform.position + new Vector3(Transform.localScale.x / 2 + leftScale.x / 2, Transform.localScale.y / 2 + leftScale.y / 2, 0);
        rightPosition = Transform.position + new Vector3(-Transform.localScale.x / 2 - rightScale.x / 2, Transform.localScale.y / 2 + rightScale.y / 2, 0);
        topPosition = Transform.position + new Vector3(0, Transform.localScale.y / 2 + topScale.y / 2, Transform.localScale.z / 2 + topScale.z / 2);
        buttomPosition = Transform.position + new Vector3(0, Transform.localScale.y / 2 + buttomScale.y / 2, -Transform.localScale.z / 2 - buttomScale.z / 2);
    }

    void OnDrawGizmos()
    {
        if(!gameStarted)
        {
            InitiateWalls();
        }
        
        Color color = Color.yellow;
        // Alpha 0.3 keeps the preview boxes see-through so the object stays visible behind them.
        color.a = .3f;
        Gizmos.color = color;

        if (addLeft)
        {           
            Gizmos.DrawCube(leftPosition, leftScale);          
            
        }

        if (addRight)
        {                       
            Gizmos.DrawCube(rightPosition, rightScale);
        }

        if (addTop)
        {           
            Gizmos.DrawCube(topPosition, topScale);
        }

        if (addButtom)
        {          
            Gizmos.DrawCube(buttomPosition, buttomScale);
        }
    }


}
