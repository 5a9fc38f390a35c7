/*
 * Shows advertising images on a board as a row or column of strip planes, and at intervals moves
 * to the next image by fading or by scrolling the strips. Each image comes from two web requests.
 * The first, built from the board ID, returns a path, and the second downloads that path as a
 * texture, which becomes the only image container. The board is built once the first download
 * finishes. CreateBoardElements then lays out two sets of strips: the first shows the current
 * image and the second the incoming one. Update alternates a display wait with a transition run by
 * HandleTransition and HandleTexture; at its end the incoming image moves to the first set and
 * NextImage loads the next one, which also starts another download.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AdBoard : MonoBehaviour
{
    public enum TransitionType
    {
        Fade,
        Push,
        Roll,
        Slide
    }

    public enum Orientation
    {
        Left,
        Right,
        Up,
        Down
    }

    /// <summary>
    /// Number of strips the image is cut into. Update resets values below 1 to 1, and a changed
    /// value only takes effect when Update rebuilds the board at the next image change.
    /// </summary>
    public int divisions = 1;
    /// <summary>
    /// Length of one transition in seconds. Update divides elapsed transition time by it to get a
    /// progress from 0 to 1, and resets zero or negative values to 0.5.
    /// </summary>
    public float speed = 0.5f;
    /// <summary>
    /// Seconds an image stays still before the next transition begins.
    /// </summary>
    public float displayTime = 2.0f;

    /// <summary>
    /// Each container holds one texture laid out as a grid of imagesOnTexture.x columns by
    /// imagesOnTexture.y rows. A finished download replaces the whole array with a single 1x1
    /// container.
    /// </summary>
    public AdImageContainer[] imageContainers;
	
	public bool randomImage;
	
    public TransitionType type;
    public Orientation orientation;
	
    /// <summary>
    /// Appended to the first request's query string.
    /// </summary>
    public int boardID;
	
	/// <summary>
	/// Holds initBoard's result; Update does nothing while it is false.
	/// </summary>
	private bool boardValid;
    public bool valid
    {
        get { return boardValid; }
    }

    /// <summary>
    /// Per-board parent of all strip planes, placed under a shared scene object; CreateAll destroys
    /// and recreates it.
    /// </summary>
    private GameObject BBCtrl;

    /// <summary>
    /// In sequential mode this is a 1-based index into imageContainers. NextImage's random branch
    /// overwrites it with the array index it picked.
    /// </summary>
    private int imageContainer = 1;
    /// <summary>
    /// Grid cell number of the shown image, counted left to right and then top to bottom from 1. It
    /// starts at 0 so the first sequential step lands on cell 1.
    /// </summary>
    private int image = 0;
    /// <summary>
    /// UV size of one strip of the image NextImage picked last; imageScale1 and imageScale2 keep
    /// copies for the first and second strip sets.
    /// </summary>
    private Vector2 imageScale;
    private Vector2 imageScale1;
    private Vector2 imageScale2;
    /// <summary>
    /// UV offset of the next strip to be assigned; each assignment advances it by offsetDelta.
    /// </summary>
    private Vector2 imageOffset;
    private Vector2 imagePos;

    /// <summary>
    /// UV step from one strip to the next: one strip width to the right, or one strip height
    /// downward.
    /// </summary>
    private Vector2 offsetDelta;

    /// <summary>
    /// World size of one strip along the axis the board is split on.
    /// </summary>
    private float delta;
    /// <summary>
    /// UV size of one grid cell of the last picked image; the 1 and 2 variants keep it for the
    /// first and second sets, as HandleTexture needs both.
    /// </summary>
    private float dX;
    private float dY;
    private float dX1;
    private float dX2;
    private float dY1;
    private float dY2;

    /// <summary>
    /// Strip planes. Indices 0 to divisions-1 are the first set and divisions to 2*divisions-1 the
    /// second set; offsets, fromPosition and toPosition use the same indexing, but the position
    /// lists are filled only for scroll types.
    /// </summary>
    private List<GameObject> objects = new List<GameObject>();
    private List<Texture> downloadedTextures = new List<Texture>();
    private List<Vector3> fromPosition = new List<Vector3>();
    private List<Vector3> toPosition = new List<Vector3>();
    private List<Vector2> offsets = new List<Vector2>();
    /// <summary>
    /// Full scale of one strip, taken from the first set; strips are shrunk and grown as multiples
    /// of it.
    /// </summary>
    private Vector3 scrollScale;

    private float curDisplayTime;
    private float transTime;

    private bool inTransition;

    /// <summary>
    /// Settings the strips were built with. Update compares them with the public fields to decide
    /// on a rebuild, and the transition code indexes the lists by checkDivisions so an edited
    /// divisions value can't step past them.
    /// </summary>
    private int checkDivisions;
    private TransitionType checkType;
    private Orientation checkOrientation;

    void Start()
    {
        // The board is not built here; getRandomImage calls initBoard once the first request
        // finishes.
        StartCoroutine("getRandomImage");
    }
	
    /// <summary>
    /// Two chained requests. The first one's response text is joined to Config.AdServerUrl to form
    /// the address of the image, which the second request downloads. The downloaded texture becomes
    /// the only image container.
    /// </summary>
    IEnumerator getRandomImage()
    {
		
      string url = Config.AdServerUrl + "random_file.php?folder=adboard_images/&extensions=jpg|png&board_id="+boardID;

      WWW www = new WWW(url);

      yield return www;

      if (www.error == null)
      {
		  
        WWW imageReq = new WWW(Config.AdServerUrl+www.text);
        yield return imageReq;
        // The texture is read before the request is disposed. It is kept in downloadedTextures so
        // ReleaseUnusedTextures can destroy it once nothing shows it.
        Texture downloaded = imageReq.texture;
        imageReq.Dispose();
        downloadedTextures.Add(downloaded);
        // Replacing the whole array means earlier containers no longer count as users of their
        // textures in ReleaseUnusedTextures.
        imageContainers = new AdImageContainer[1];
        imageContainers[0] = new AdImageContainer();
        imageContainers[0].ImagesTexture = downloaded;
        imageContainers[0].imagesOnTexture = new Vector2(1,1);
		
		
      }
      else
      {
        // On failure the containers stay as they were, so the board may still be built from the
        // ones set in the inspector.
        Debug.Log("Error : " + www.error);
      }
	  
      www.Dispose();
	  
      // Only the first completion builds the board. Later downloads only swap the container, which
      // the next NextImage call picks up.
      if (!isBoardInitialized)
        boardValid = initBoard();

      ReleaseUnusedTextures();
    }

    /// <summary>
    /// Destroys downloaded textures that no container and no strip material refers to. It walks
    /// backward so RemoveAt doesn't shift entries that haven't been checked yet.
    /// </summary>
    private void ReleaseUnusedTextures()
    {
        for (int t = downloadedTextures.Count - 1; t >= 0; t--)
        {
            Texture tex = downloadedTextures[t];
            bool used = false;
            foreach (AdImageContainer c in imageContainers)
                if (c != null && c.ImagesTexture == tex)
                    used = true;
            foreach (GameObject o in objects)
                if (o != null && o.renderer != null && o.renderer.sharedMaterial != null && o.renderer.sharedMaterial.mainTexture == tex)
                    used = true;
            if (!used)
            {
                Destroy(tex);
                downloadedTextures.RemoveAt(t);
            }
        }
    }

    /// <summary>
    /// Returns false, leaving the board unbuilt, if any container is null, has no texture, or has a
    /// grid size of zero or less. Otherwise it builds the strips and marks the board initialized.
    /// </summary>
    bool initBoard()
    {
        for (int i = 0; i < imageContainers.Length; i++)
        {
            if (imageContainers[i] == null)
                return false;

            if (imageContainers[i].ImagesTexture == null)
            {
                Debug.LogError("Image texture not set! Billboard [" + name + "]");
                return false;
            }

            if (imageContainers[i].imagesOnTexture.x <= 0 || imageContainers[i].imagesOnTexture.y <= 0)
            {
                Debug.LogError("Invalid imagesOnTextures ! Billboard [" + name + "]");
                return false;
            }
        }

        // Removes the board's own renderer so only the generated strips are visible.
        if (renderer != null)
            Destroy(renderer);

        CreateAll();
        isBoardInitialized = true;

        return true;
    }

    private bool isBoardInitialized = false;

    /// <summary>
    /// Chooses the next grid cell, either randomly or in order, and sets dX, dY, imageScale,
    /// imageOffset and offsetDelta for the strips that will show it. It returns the container's
    /// texture, and callers must copy those fields before calling it again.
    /// </summary>
    Texture NextImage()
    {
		// Each image change starts another download, whose result is only used by a later call.
		StartCoroutine("getRandomImage");
        AdImageContainer currentContainer;
        if (randomImage)
        {
            int currentIC;
            int currentIndex;
            int currentIter = 0;
            // Picks at random until the container and cell differ from the previous pair, giving
            // up after six tries.
            do
            {
                currentIC = (int)Mathf.Floor(UnityEngine.Random.value * imageContainers.Length);
                currentContainer = imageContainers[currentIC];
                // Yields a cell number from 1 to columns times rows.
                currentIndex = (int)Mathf.Floor(UnityEngine.Random.value * (currentContainer.imagesOnTexture.x * currentContainer.imagesOnTexture.y)) + 1;
                currentIter++;
                if (currentIter > 5)
                    break;
            }
            while (currentIC == imageContainer && currentIndex == image);



            image = currentIndex;
            imageContainer = currentIC;
        }
        else
        {
            // Sequential order: step through the cells, then move to the next container, wrapping
            // back to the first. With one 1x1 container the image becomes 2, wraps to container 1
            // and resets to cell 1, so the single texture is always chosen.
            currentContainer = imageContainers[imageContainer - 1];
            ++image;
            if (image > currentContainer.imagesOnTexture.x * currentContainer.imagesOnTexture.y)
            {
                ++imageContainer;
                if (imageContainer > imageContainers.Length)
                    imageContainer = 1;

                currentContainer = imageContainers[imageContainer - 1];

                image = 1;
            }
        }

        // Cell size in UV units, e.g. 0.5 by 0.5 for a 2x2 grid.
        dX = 1 / currentContainer.imagesOnTexture.x;
        dY = 1 / currentContainer.imagesOnTexture.y;

        imageScale = new Vector2(dX, dY);

        // Row from 0 and column from 1. For cell 3 of a 2x2 grid: imgY = floor(2/2) = 1 and
        // imagePos = (3 - 2, 1) = (1, 1), i.e. the first column of the second row.
        int imgY = (int)Mathf.Floor((float)(image - 1) / currentContainer.imagesOnTexture.x);
        imagePos = new Vector2(image - imgY * currentContainer.imagesOnTexture.x, imgY);

        if (orientation == Orientation.Left || orientation == Orientation.Right)
        {
            // UV y grows upward, so row r from the top starts at 1-(r+1)*dY. For cell 3 of a 2x2
            // grid the offset is (0, 0); for cell 1 it is (0, 0.5). Strips split the cell's width.
            imageOffset = new Vector2((imagePos.x - 1) * dX, 1 - (imagePos.y + 1) * dY);

            imageScale = new Vector2(imageScale.x / divisions, imageScale.y);

            offsetDelta = new Vector2(imageScale.x, 0);
        }
        else // Up or Down
        {
            // Vertical strips begin at the top slice of the cell and step downward. With dY = 1
            // and 4 divisions the strip offsets are y = 0.75, 0.5, 0.25 and 0.
            imageOffset = new Vector2((imagePos.x - 1) * dX, 1 - (imagePos.y + 1) * dY + (divisions - 1) * (dY / divisions));

            imageScale = new Vector2(imageScale.x, imageScale.y / divisions);

            offsetDelta = new Vector2(0, -imageScale.y);
        }

        return currentContainer.ImagesTexture;
    }

    void CreateAll()
    {
        // Rebuilding discards the old strips and every list that indexes them.
        if (BBCtrl != null)
        {
            Destroy(BBCtrl);
            objects.Clear();
            fromPosition.Clear();
            toPosition.Clear();
            offsets.Clear();
        }

        // Find control object if exists
        GameObject BBCtrlParent = GameObject.Find("-BillBoardControl");

        // If not, create one
        if (BBCtrlParent == null)
            BBCtrlParent = new GameObject("-BillBoardControl");

        // The holder copies the board's position and rotation, while each strip is placed in world
        // space.
        BBCtrl = new GameObject(name);
        BBCtrl.transform.parent = BBCtrlParent.transform;
        BBCtrl.transform.position = transform.position;
        BBCtrl.transform.rotation = transform.rotation;

        CreateBoardElements();
    }

    /// <summary>
    /// Push, Roll and Slide move and resize strips; Fade only changes their alpha.
    /// </summary>
    bool IsScroll()
    {
        return (type == TransitionType.Push || type == TransitionType.Roll || type == TransitionType.Slide);
    }

    bool IsFade()
    {
        return (type == TransitionType.Fade);
    }

    /// <summary>
    /// Builds the two strip sets. The first gets the current image at full strip size. For scroll
    /// types the second starts at zero width or height, and for Fade it starts fully transparent.
    /// Each strip records its UV offset, plus start and end positions for scroll types.
    /// </summary>
    void CreateBoardElements()
    {
        Material bboardMat1 = new Material(Shader.Find("Transparent/Diffuse"));

        bboardMat1.name = "MatAlpha1";

        // NextImage overwrites dX, dY and imageScale, so the first set's values are saved before
        // the second call.
        Texture imageTexture = NextImage();

        dX1 = dX;
        dY1 = dY;

        imageScale1 = imageScale;

        if (orientation == Orientation.Left || orientation == Orientation.Right)
            delta = transform.localScale.x / divisions;
        else
            delta = transform.localScale.y / divisions;

        for (int i = 1; i <= divisions; i++)
        {
            GameObject bboardPlane = GameObject.CreatePrimitive(PrimitiveType.Plane);
            bboardPlane.transform.parent = BBCtrl.transform;
            // The plane keeps the board's width and height, with its z scale at 5% of the board's.
            bboardPlane.transform.localScale = transform.localScale - new Vector3(0, 0, transform.localScale.z) * 0.95f;

            Vector3 localScale = new Vector3(1 / (float)divisions, 1, 1);
            if (orientation == Orientation.Left || orientation == Orientation.Right)
            {
                bboardPlane.transform.localScale = Vector3.Scale(bboardPlane.transform.localScale, localScale);
                // The strip sits just in front of the board face, at z/2 + z/100 along forward.
                // Strip centers run from the +right edge inward: for width 4 and 2 divisions,
                // delta = 2 and the centers are at +1 and -1.
                bboardPlane.transform.position = transform.position +
                                                 (transform.forward * (transform.localScale.z / 2.0f)) +
                                                 (transform.forward * (transform.localScale.z / 100.0f)) +
                                                 ((transform.right * (transform.localScale.x / 2.0f)) -
                                                 (transform.right * ((i - 1) * delta + delta / 2.0f)));
                if (IsScroll())
                {
                    // The scroll target for a first-set strip is half a strip toward the exit
                    // side. With its scale shrinking to zero it stays against one edge of its
                    // slot.
                    fromPosition.Add(bboardPlane.transform.position);

                    if (orientation == Orientation.Left)
                        toPosition.Add(bboardPlane.transform.position + (transform.right * (delta / 2.0f)));
                    else
                        toPosition.Add(bboardPlane.transform.position - (transform.right * (delta / 2.0f)));
                }
            }
            else // Up or Down
            {
                bboardPlane.transform.localScale = Vector3.Scale(bboardPlane.transform.localScale, new Vector3(1, 1 / (float)divisions, 1));
                bboardPlane.transform.position = transform.position +
                                                 (transform.forward * (transform.localScale.z / 2.0f)) +
                                                 (transform.forward * (transform.localScale.z / 100.0f)) +
                                                 ((transform.up * (transform.localScale.y / 2.0f)) -
                                                 (transform.up * ((i - 1) * delta + delta / 2.0f)));
                if (IsScroll())
                {
                    fromPosition.Add(bboardPlane.transform.position);

                    if (orientation == Orientation.Up)
                        toPosition.Add(bboardPlane.transform.position + (transform.up * (delta / 2.0f)));
                    else
                        toPosition.Add(bboardPlane.transform.position - (transform.up * (delta / 2.0f)));
                }
            }

            bboardPlane.transform.rotation = transform.rotation;

            // Every first-set strip gets the same scale, so the last value serves as the
            // full-strip base.
            scrollScale = bboardPlane.transform.localScale;

            bboardPlane.name = "alpha1";
            bboardPlane.transform.renderer.material = bboardMat1;
            bboardMat1.color = Color.white;
            bboardMat1.mainTexture = imageTexture;

            bboardMat1.mainTextureScale = imageScale;

            // Reading renderer.material gives this plane its own material copy, so each strip
            // keeps its own UV offset even though all started from one shared material.
            bboardPlane.transform.renderer.material.mainTextureOffset = imageOffset;

            offsets.Add(imageOffset);

            objects.Add(bboardPlane);

            // The next strip samples the adjacent slice of the image.
            imageOffset += offsetDelta;
        }

        // This second call loads the incoming image; its scale and cell size are kept as the
        // second set's.
        imageTexture = NextImage();

        dX2 = dX;
        dY2 = dY;

        imageScale2 = imageScale;

        Material bboardMat2 = new Material(Shader.Find("Transparent/Diffuse"));

        bboardMat2.name = "MatAlpha2";

        for (int i = 1; i <= divisions; i++)
        {
            GameObject bboardPlane = GameObject.CreatePrimitive(PrimitiveType.Plane);
            bboardPlane.transform.parent = BBCtrl.transform;
            bboardPlane.transform.localScale = transform.localScale - new Vector3(0, 0, transform.localScale.z) * 0.95f;

            if (orientation == Orientation.Left || orientation == Orientation.Right)
            {
                Vector3 localScale = new Vector3(1 / (float)divisions, 1, 1);
                // Scroll types start incoming strips with zero width, to grow during the
                // transition.
                if (IsScroll())
                    localScale = new Vector3(0, 1, 1);

                bboardPlane.transform.localScale = Vector3.Scale(bboardPlane.transform.localScale, localScale);
                bboardPlane.transform.position = transform.position +
                                                 (transform.forward * (transform.localScale.z / 2.0f)) +
                                                 (transform.forward * (transform.localScale.z / 100.0f)) +
                                                 ((transform.right * (transform.localScale.x / 2.0f)) -
                                                 (transform.right * ((i - 1) * delta + delta / 2.0f)));
                if (IsScroll())
                {
                    // Incoming strips start half a strip beyond their slot and end at its center.
                    // For Left, from = center - delta/2 * right and to = center.
                    if (orientation == Orientation.Left)
                    {
                        bboardPlane.transform.position -= transform.right * (delta / 2.0f);
                        toPosition.Add(bboardPlane.transform.position + (transform.right * (delta / 2.0f)));
                    }
                    else
                    {
                        bboardPlane.transform.position += transform.right * (delta / 2.0f);
                        toPosition.Add(bboardPlane.transform.position - (transform.right * (delta / 2.0f)));
                    }

                    fromPosition.Add(bboardPlane.transform.position);
                }
            }
            else // Up or Down
            {
                Vector3 localScale = new Vector3(1, 1 / (float)divisions, 1);
                if (IsScroll())
                    localScale = new Vector3(1, 0, 1);

                bboardPlane.transform.localScale = Vector3.Scale(bboardPlane.transform.localScale, localScale);
                bboardPlane.transform.position = transform.position +
                                                 (transform.forward * (transform.localScale.z / 2.0f)) +
                                                 (transform.forward * (transform.localScale.z / 100.0f)) +
                                                 ((transform.up * (transform.localScale.y / 2.0f)) -
                                                 (transform.up * ((i - 1) * delta + delta / 2.0f)));
                if (IsScroll())
                {
                    if (orientation == Orientation.Up)
                    {
                        bboardPlane.transform.position -= transform.up * (delta / 2.0f);
                        toPosition.Add(bboardPlane.transform.position + (transform.up * (delta / 2.0f)));
                    }
                    else
                    {
                        bboardPlane.transform.position += transform.up * (delta / 2.0f);
                        toPosition.Add(bboardPlane.transform.position - (transform.up * (delta / 2.0f)));
                    }

                    fromPosition.Add(bboardPlane.transform.position);
                }
            }

            bboardPlane.transform.rotation = transform.rotation;

            bboardPlane.name = "alpha2";
            bboardPlane.transform.renderer.material = bboardMat2;

            // For Fade the incoming set starts fully transparent on top of the current one.
            if (IsFade())
                bboardMat2.color = new Color(1, 1, 1, 0);
            else
                bboardMat2.color = new Color(1, 1, 1, 1);

            bboardMat2.mainTexture = imageTexture;

            bboardMat2.mainTextureScale = imageScale;

            bboardPlane.transform.renderer.material.mainTextureOffset = imageOffset;

            offsets.Add(imageOffset);

            objects.Add(bboardPlane);

            imageOffset += offsetDelta;
        }

        // Record the settings used to build, for Update's change check.
        checkDivisions = divisions;
        checkType = type;
        checkOrientation = orientation;
    }

    /// <summary>
    /// During a scroll, shrinks or grows strip dIdx's UV window in step with its shrinking or
    /// growing geometry, so the image is cropped rather than squashed. The offset shift chosen per
    /// type and orientation decides which part of each strip stays visible. Paired with
    /// HandleTransition, which sets the geometry.
    /// </summary>
    void HandleTexture(int dIdx, float progress)
    {
        Vector2 img1Scale = Vector2.zero;
        Vector2 img2Scale = Vector2.zero;
        Vector2 img1Offset = Vector2.zero;
        Vector2 img2Offset = Vector2.zero;

        switch (checkOrientation)
        {
            case Orientation.Left:
            case Orientation.Right:
                // At progress 0.25 the outgoing strip shows 75% of its slice and the incoming
                // strip 25%.
                img1Scale = Vector2.Scale(imageScale1, new Vector2(1 - progress, 1));
                img2Scale = Vector2.Scale(imageScale2, new Vector2(progress, 1));
                break;
            case Orientation.Up:
            case Orientation.Down:
                img1Scale = Vector2.Scale(imageScale1, new Vector2(1, 1 - progress));
                img2Scale = Vector2.Scale(imageScale2, new Vector2(1, progress));
                break;
        }

        // UV width or height of one strip of each image.
        float mod1x = dX1 / checkDivisions;
        float mod2x = dX2 / checkDivisions;

        float mod1y = dY1 / checkDivisions;
        float mod2y = dY2 / checkDivisions;

        Vector2 curOffset1 = offsets[dIdx];
        Vector2 curOffset2 = offsets[checkDivisions + dIdx];

        // Adding progress times a strip's UV width moves the window to the far part of the slice.
        // For Push Left at progress 0.5 the outgoing strip shows the right half of its slice,
        // while an unshifted offset shows the left part.
        switch (type)
        {
            case TransitionType.Push:
                switch (orientation)
                {
                    case Orientation.Left:
                        img1Offset = new Vector2((curOffset1.x) + progress * mod1x, curOffset1.y);
                        img2Offset = new Vector2(curOffset2.x, curOffset2.y);
                        break;
                    case Orientation.Right:
                        img1Offset = new Vector2(curOffset1.x, curOffset1.y);
                        img2Offset = new Vector2(curOffset2.x + (1 - progress) * mod2x, curOffset2.y);
                        break;
                    case Orientation.Up:
                        img1Offset = new Vector2(curOffset1.x, curOffset1.y);
                        img2Offset = new Vector2(curOffset2.x, curOffset2.y + (1 - progress) * mod2y);
                        break;
                    case Orientation.Down:
                        img1Offset = new Vector2(curOffset1.x, (curOffset1.y) + progress * mod1y);
                        img2Offset = new Vector2(curOffset2.x, curOffset2.y);
                        break;
                }
                break;
            case TransitionType.Roll:
                switch (orientation)
                {
                    case Orientation.Left:
                        img1Offset = new Vector2(curOffset1.x, curOffset1.y);
                        img2Offset = new Vector2(curOffset2.x + (1 - progress) * mod2x, curOffset2.y);
                        break;
                    case Orientation.Right:
                        img1Offset = new Vector2((curOffset1.x) + progress * mod1x, curOffset1.y);
                        img2Offset = new Vector2(curOffset2.x, curOffset2.y);
                        break;
                    case Orientation.Up:
                        img1Offset = new Vector2(curOffset1.x, (curOffset1.y) + progress * mod1y);
                        img2Offset = new Vector2(curOffset2.x, curOffset2.y);
                        break;
                    case Orientation.Down:
                        img1Offset = new Vector2(curOffset1.x, curOffset1.y);
                        img2Offset = new Vector2(curOffset2.x, curOffset2.y + mod2y - progress * mod2y);
                        break;
                }
                break;
            case TransitionType.Slide:
                switch (orientation)
                {
                    case Orientation.Left:
                        img1Offset = new Vector2(curOffset1.x, curOffset1.y);
                        img2Offset = new Vector2(curOffset2.x, curOffset2.y);
                        break;
                    case Orientation.Right:
                        img1Offset = new Vector2((curOffset1.x) + progress * mod1x, curOffset1.y);
                        img2Offset = new Vector2(curOffset2.x + (1 - progress) * mod2x, curOffset2.y);
                        break;
                    case Orientation.Up:
                        img1Offset = new Vector2(curOffset1.x, curOffset1.y);
                        img2Offset = new Vector2(curOffset2.x, curOffset2.y);
                        break;
                    case Orientation.Down:
                        img1Offset = new Vector2(curOffset1.x, curOffset1.y);
                        img2Offset = new Vector2(curOffset2.x, curOffset2.y);
                        break;
                }
                break;
        }

        objects[dIdx].renderer.material.mainTextureScale = img1Scale;
        objects[dIdx].renderer.material.mainTextureOffset = img1Offset;
        objects[checkDivisions + dIdx].renderer.material.mainTextureScale = img2Scale;
        objects[checkDivisions + dIdx].renderer.material.mainTextureOffset = img2Offset;
    }

    /// <summary>
    /// Drives one transition frame from progress in [0, 1]. Below 1 each strip pair is animated
    /// within its own time window. At 1 the sets swap: the first set takes the second set's image,
    /// and the second set loads the next image and is reset to its starting state.
    /// </summary>
    void HandleTransition(float progress)
    {
        float ofs = 0;
        float len = 1;

        if (IsFade())
        {
            // Fade staggers the strips. With 4 divisions, ofs = 0.125 and len = 0.625, so strip k
            // fades over [k*0.125, k*0.125+0.625] and the last one ends exactly at 1. Scroll types
            // use ofs = 0 and len = 1, so all strips move together.
            ofs = 1 / (float)checkDivisions / 2;
            len = ofs * (checkDivisions + 1);
        }

        if (progress < 1)
            for (int currentIdx = 0; currentIdx < checkDivisions; currentIdx++)
            {
                float start = currentIdx * ofs;

                if (progress >= start)
                {
                    int objEnd = currentIdx;
                    // For Left and Up the strips are taken in reverse order, so the stagger starts
                    // at the other end of the board.
                    if (orientation == Orientation.Left || orientation == Orientation.Up)
                        objEnd = checkDivisions - currentIdx - 1;

                    if (progress < start + len)
                    {
                        // Rescales the strip's window to 0..1; strips whose window hasn't begun
                        // are left untouched.
                        float segmentProg = (progress - start) / len;

                        switch (type)
                        {
                            case TransitionType.Fade:
                                objects[objEnd].renderer.material.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), segmentProg);
                                objects[checkDivisions + objEnd].renderer.material.color = Color.Lerp(new Color(1, 1, 1, 0), Color.white, segmentProg);
                                break;
                            case TransitionType.Push:
                            case TransitionType.Roll:
                            case TransitionType.Slide:
                                if (orientation == Orientation.Left || orientation == Orientation.Right)
                                {
                                    objects[objEnd].transform.localScale = Vector3.Scale(scrollScale, new Vector3((1 - segmentProg), 1, 1));
                                    objects[checkDivisions + objEnd].transform.localScale = Vector3.Scale(scrollScale, new Vector3(segmentProg, 1, 1));
                                }
                                else
                                {
                                    objects[objEnd].transform.localScale = Vector3.Scale(scrollScale, new Vector3(1, (1 - segmentProg), 1));
                                    objects[checkDivisions + objEnd].transform.localScale = Vector3.Scale(scrollScale, new Vector3(1, segmentProg, 1));
                                }

                                objects[objEnd].transform.position = Vector3.Lerp(fromPosition[objEnd], toPosition[objEnd], segmentProg);
                                objects[checkDivisions + objEnd].transform.position = Vector3.Lerp(fromPosition[checkDivisions + objEnd], toPosition[checkDivisions + objEnd], segmentProg);

                                HandleTexture(objEnd, segmentProg);
                                break;
                        }
                    }
                    else
                    {
                        switch (type)
                        {
                            case TransitionType.Fade:
                                objects[objEnd].renderer.material.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), 1);
                                objects[checkDivisions + objEnd].renderer.material.color = Color.Lerp(new Color(1, 1, 1, 0), Color.white, 1);
                                break;
                            case TransitionType.Push:
                            case TransitionType.Roll:
                            case TransitionType.Slide:
                                if (orientation == Orientation.Left || orientation == Orientation.Right)
                                    objects[objEnd].transform.localScale = Vector3.Scale(scrollScale, new Vector3(0, 1, 1));
                                else
                                    objects[objEnd].transform.localScale = Vector3.Scale(scrollScale, new Vector3(1, 0, 1));

                                objects[checkDivisions + objEnd].transform.localScale = Vector3.Scale(scrollScale, new Vector3(1, 1, 1));
                                HandleTexture(objEnd, 1);
                                break;
                        }
                    }
                }
            }
        else
        {
            // The incoming image's values become the first set's before NextImage overwrites dX,
            // dY and imageScale.
            dX1 = dX2;
            dY1 = dY2;

            imageScale1 = imageScale2;

            Texture imageTexture = NextImage();

            dX2 = dX;
            dY2 = dY;

            imageScale2 = imageScale;

            for (int i = 0; i < checkDivisions; i++)
            {
                // Copies the incoming strip's texture and UV window onto the outgoing strip, which
                // is then reset to full size. This hides the swap, because both show the same
                // image.
                objects[i].renderer.material.mainTexture = objects[checkDivisions + i].renderer.material.mainTexture;
                objects[i].renderer.material.mainTextureScale = objects[checkDivisions + i].renderer.material.mainTextureScale;
                objects[i].renderer.material.mainTextureOffset = objects[checkDivisions + i].renderer.material.mainTextureOffset;
                offsets[i] = offsets[checkDivisions + i];

                switch (type)
                {
                    case TransitionType.Fade:
                        objects[i].renderer.material.color = Color.white;
                        objects[checkDivisions + i].renderer.material.color = new Color(1, 1, 1, 0);
                        break;
                    case TransitionType.Push:
                    case TransitionType.Roll:
                    case TransitionType.Slide:
                        objects[i].transform.localScale = Vector3.Scale(scrollScale, new Vector3(1, 1, 1));
                        objects[i].transform.position = fromPosition[i];

                        if (orientation == Orientation.Left || orientation == Orientation.Right)
                            objects[checkDivisions + i].transform.localScale = Vector3.Scale(scrollScale, new Vector3(0, 1, 1));
                        else
                            objects[checkDivisions + i].transform.localScale = Vector3.Scale(scrollScale, new Vector3(1, 0, 1));

                        objects[checkDivisions + i].transform.position = fromPosition[checkDivisions + i];

                        // Restores the first strip's full UV window. The values it writes for the
                        // second strip are replaced just below.
                        HandleTexture(i, 0);
                        break;
                }

                // The second strip now gets the newly loaded image, with offsets continuing from
                // NextImage's starting offset.
                objects[checkDivisions + i].renderer.material.mainTexture = imageTexture;

                objects[checkDivisions + i].renderer.material.mainTextureScale = imageScale;
                objects[checkDivisions + i].renderer.material.mainTextureOffset = imageOffset;
                offsets[checkDivisions + i] = imageOffset;
                imageOffset += offsetDelta;
            }
        }
    }

    /// <summary>
    /// Alternates two phases: waiting displayTime seconds, then running a transition lasting speed
    /// seconds.
    /// </summary>
    void Update()
    {
        if (divisions <= 0)
            divisions = 1;

        if (speed <= 0)
            speed = 0.5f;

        if (!valid)
            return;

        if (inTransition)
        {
            transTime += Time.deltaTime;

            // Clamping makes the last frame pass exactly 1.0, which runs the swap branch before
            // the transition ends.
            if (transTime > speed)
                transTime = speed;

            HandleTransition(transTime / speed);

            if (transTime == speed)
                inTransition = false;
        }
        else
        {
            curDisplayTime += Time.deltaTime;

            if (curDisplayTime > displayTime)
            {
                // Layout settings edited since the last build take effect here by rebuilding. Each
                // HandleTransition(1) runs the swap branch, so the new strips start in their rest
                // state, and the image sequence advances twice more.
                if (checkDivisions != divisions || checkType != type || checkOrientation != orientation)
                {
                    CreateAll();
                    HandleTransition(1);
                    HandleTransition(1);
                }

                inTransition = true;
                curDisplayTime = 0;
                transTime = 0;
            }
        }
    }
	
	
	/// <summary>
	/// In the editor, replaces null slots in imageContainers with new containers.
	/// </summary>
	void OnDrawGizmos(){
	
		for (int i = 0; i < imageContainers.Length; i++)
        {
            if (imageContainers[i] == null)
                imageContainers[i] = new AdImageContainer();

        }
	}
}
