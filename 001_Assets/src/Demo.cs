/*
 * Lets the user click an AdBoard in the scene and edit its transition settings in an on-screen
 * panel. Update casts a ray from the mouse and takes the first hit that carries an AdBoard. It
 * copies that board's values into the s* working fields, with type and orientation turned into
 * indices 0–3, and sets settingsMode. OnGUI then draws the panel from those fields each frame, and
 * its controls write back into them. Apply copies them onto the board through the reverse mapping
 * and closes the panel, while Cancel closes it without writing anything.
 */
using UnityEngine;

public class Demo : MonoBehaviour
{
    public Texture titleTexture;

    /// <summary>
    /// Both labels are overwritten from sTI and sOI before each panel draw, so these initial values
    /// are never shown.
    /// </summary>
    private string sType = "Fade";
    private string sOrientation = "Left";
    private int sDivisions = 1;
    private float sSpeed = 1.0f;
    private float sDisplay = 1.0f;

    /// <summary>
    /// Can be left null by a click that hits no AdBoard, but it is only read while settingsMode is
    /// true, and settingsMode is set only after a non-null board is found.
    /// </summary>
    private AdBoard board;
    /// <summary>
    /// Index into tiAry (0 Fade … 3 Slide); sOI below indexes oiAry (0 Left … 3 Down) in the same
    /// way.
    /// </summary>
    private int sTI;
    private int sOI;

    /// <summary>
    /// While true, clicks in the scene are ignored and the settings panel is drawn.
    /// </summary>
    private bool settingsMode = false;

    public Demo()
    {
    }

    void Start()
    {
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (!settingsMode)
            {
                // RaycastAll does not sort hits by distance, so the board chosen is the first
                // AdBoard in the array, not necessarily the nearest one.
                RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition), 1000.0f);

                for (int i = 0; i < hits.Length; i++)
                {
                    board = hits[i].collider.gameObject.GetComponent("AdBoard") as AdBoard;
                    if (board != null)
                    {
                        sSpeed = board.speed;
                        sDisplay = board.displayTime;

                        // Any type value not listed here leaves sTI at its previous value.
                        switch (board.type)
                        {
                            case AdBoard.TransitionType.Fade:
                                sTI = 0;
                                break;
                            case AdBoard.TransitionType.Push:
                                sTI = 1;
                                break;
                            case AdBoard.TransitionType.Roll:
                                sTI = 2;
                                break;
                            case AdBoard.TransitionType.Slide:
                                sTI = 3;
                                break;
                        }

                        switch (board.orientation)
                        {
                            case AdBoard.Orientation.Left:
                                sOI = 0;
                                break;
                            case AdBoard.Orientation.Right:
                                sOI = 1;
                                break;
                            case AdBoard.Orientation.Up:
                                sOI = 2;
                                break;
                            case AdBoard.Orientation.Down:
                                sOI = 3;
                                break;
                        }

                        sDivisions = board.divisions;

                        settingsMode = true;
                        // Stop at the first AdBoard found so later hits cannot replace the chosen
                        // board.
                        break;
                    }
                }
            }
        }
    }

    void OnGUI()
    {
        // Drawn every frame, whether or not the panel is open.
        GUI.DrawTexture(new Rect(0, 0, 386, 121), titleTexture);
        GUI.Label(new Rect(Screen.width - 290, Screen.height - 25, 285, 25), "Click/Touch an AdBoard to change its settings.");

        if (settingsMode)
        {
            int sizeX = 420;
            int sizeY = 200;
            // The subtraction is integer division before conversion, e.g. height 601 gives 401 / 2
            // = 200, which centres the 200-high box.
            float posY = (Screen.height - sizeY) / 2;
            float offset = 75;
            float posX = (Screen.width - sizeX) / 2;

            // Labels go at posX+10 and values at posX+110; controls start at posX+185 and, being
            // 200 wide, end at posX+385, inside the 420-wide box.
            float posX1 = posX + 10;
            float posX2 = posX + 110;

            string[] tiAry = new string[4] { "Fade", "Push", "Roll", "Slide" };
            string[] oiAry = new string[4] { "Left", "Right", "Up", "Down" };

            // sTI and sOI must stay within 0–3 or these lookups throw.
            sType = tiAry[sTI];
            sOrientation = oiAry[sOI];

            GUI.contentColor = Color.white;
            GUI.Box(new Rect(posX, posY, sizeX, sizeY), "AdBoard Settings");
            posY += 30;

            GUI.Label(new Rect(posX1, posY, sizeX, 20), "Type:");
            GUI.contentColor = Color.yellow;
            GUI.Label(new Rect(posX2, posY, sizeX, 20), sType);
            GUI.contentColor = Color.white;
            // SelectionGrid returns the clicked index, so only the working field changes; the
            // board is untouched until Apply.
            sTI = GUI.SelectionGrid(new Rect(posX2 + offset, posY, 200, 20), sTI, tiAry, 4);
            posY += 25;

            GUI.Label(new Rect(posX1, posY, sizeX, 20), "Orientation:");
            GUI.contentColor = Color.yellow;
            GUI.Label(new Rect(posX2, posY, sizeX, 20), sOrientation);
            GUI.contentColor = Color.white;
            sOI = GUI.SelectionGrid(new Rect(posX2 + offset, posY, 200, 20), sOI, oiAry, 4);
            posY += 25;

            GUI.Label(new Rect(posX1, posY, sizeX, 20), "Divisions:");
            GUI.contentColor = Color.yellow;
            GUI.Label(new Rect(posX2, posY, sizeX, 20), "" + sDivisions);
            GUI.contentColor = Color.white;
            // The slider returns a float, which is rounded to a whole division count within 1–40,
            // e.g. 7.6 becomes 8.
            sDivisions = (int)Mathf.Round(GUI.HorizontalSlider(new Rect(posX2 + offset, posY, 200, 20), (float)sDivisions, 1, 40));
            posY += 25;

            GUI.Label(new Rect(posX1, posY, sizeX, 20), "Speed:");
            GUI.contentColor = Color.yellow;
            GUI.Label(new Rect(posX2, posY, sizeX, 20), string.Format("{0:0.0}", sSpeed));
            GUI.contentColor = Color.white;
            sSpeed = GUI.HorizontalSlider(new Rect(posX2 + offset, posY, 200, 20), sSpeed, 0.5f, 4.0f);
            posY += 25;

            GUI.Label(new Rect(posX1, posY, sizeX, 20), "Display Time:");
            GUI.contentColor = Color.yellow;
            GUI.Label(new Rect(posX2, posY, sizeX, 20), "" + string.Format("{0:0.0}", sDisplay));
            GUI.contentColor = Color.white;
            sDisplay = GUI.HorizontalSlider(new Rect(posX2 + offset, posY, 200, 20), sDisplay, 0, 5);
            // Larger step to leave a gap before the buttons.
            posY += 42;

            if (GUI.Button(new Rect(posX1, posY, 100, 20), "Apply"))
            {
                board.speed = sSpeed;
                board.displayTime = sDisplay;

                // Reverse of the mapping in Update; both must keep the same index order as tiAry
                // and oiAry.
                switch (sTI)
                {
                    case 0:
                        board.type = AdBoard.TransitionType.Fade;
                        break;
                    case 1:
                        board.type = AdBoard.TransitionType.Push;
                        break;
                    case 2:
                        board.type = AdBoard.TransitionType.Roll;
                        break;
                    case 3:
                        board.type = AdBoard.TransitionType.Slide;
                        break;
                }

                switch (sOI)
                {
                    case 0:
                        board.orientation = AdBoard.Orientation.Left;
                        break;
                    case 1:
                        board.orientation = AdBoard.Orientation.Right;
                        break;
                    case 2:
                        board.orientation = AdBoard.Orientation.Up;
                        break;
                    case 3:
                        board.orientation = AdBoard.Orientation.Down;
                        break;
                }

                board.divisions = sDivisions;

                settingsMode = false;
            }

            // Discards the edits; the next click on a board reads fresh values from it.
            if (GUI.Button(new Rect(posX2, posY, 100, 20), "Cancel"))
            {
                settingsMode = false;
            }
        }
    }

}
