/*
 * Runs a pinball table-selection menu with Unity's immediate-mode GUI. The player picks a category
 * (original, online or custom), steps through its tables with arrow buttons, arrow keys or a
 * slider, sees a preview image, the author and, for online tables, a star rating, and clicks the
 * preview to load the "Game" scene. Start builds the three name lists and finds the current
 * table's index. Update merges the downloaded online list and turns slider, key and mouse changes
 * into coroutine loads, while OnGUI draws a landscape or portrait layout and writes choices into
 * static fields. UpdateTableImage loads a table from disk or downloads it, and GetRating fetches a
 * score that RatingToStars turns into five star textures.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GUISettingss : MonoBehaviour
{
    public static int[] floorMatrix;

    /// <summary>
    /// Cloned with Instantiate and shown as the preview while a table has no local copy or is still
    /// downloading.
    /// </summary>
    public Texture2D loadingImage;

    /// <summary>
    /// Its pixels are stamped into the preview as a 20x20 block, so SetPixels needs at least 400
    /// colors from it.
    /// </summary>
    public Texture2D checkedImage;

    /// <summary>
    /// Set while GetRating runs. Every call site checks it first, so only one rating request is in
    /// flight at a time.
    /// </summary>
    public bool isDownloadingRating;

    /// <summary>
    /// The top, middle and bottom skins style the three category buttons in the landscape layout.
    /// The left, center and right skins below do the same in the portrait layout.
    /// </summary>
    public GUISkin skintop;

    public GUISkin skinmiddle;

    public GUISkin skinbottom;

    public GUISkin skinrest;

    public GUISkin skinleft;

    public GUISkin skincenter;

    public GUISkin skinright;

    /// <summary>
    /// Style for the invisible button laid over the preview, which launches the game.
    /// </summary>
    public GUISkin skinImage;

    public GUISkin skinArrowLeft;

    public GUISkin skinArrowRight;

    /// <summary>
    /// Used for the star labels so they draw without the frame of the default label style.
    /// </summary>
    public GUISkin emptySkin;

    /// <summary>
    /// The five star textures OnGUI draws, filled by RatingToStars. Needs at least five slots.
    /// </summary>
    public Texture2D[] stars;

    public Texture2D emptystar;

    public Texture2D halfstar;

    public Texture2D fullstar;

    public static bool isCameraReady;

    public static float rotationAngle = 22.5f;

    public static bool isPlayStarted;

    /// <summary>
    /// Display names built from repository file names with underscores turned into spaces.
    /// Replace(" ", "_") turns them back into file names for loading and for the rating request.
    /// </summary>
    public static string[] originalTableList;

    /// <summary>
    /// Starts as the repository's names and is replaced in Update by the names from
    /// TableDownloader's list once it arrives.
    /// </summary>
    public static string[] onlineTableList;

    public static string[] customTableList;

    public static bool isTableOfNewVersion;

    public static int currentTotalWeight;

    public static int numOfTypes = 2;

    public static int elementType;

    public static GameObject activeBall;

    public static int numActiveBalls;

    public static int maxNumOfBalls = 1;

    /// <summary>
    /// False while a table download is pending. Update then snaps the slider back to listIndex
    /// instead of starting another load.
    /// </summary>
    public static bool isOnlineTableLoaded = true;

    public static bool isDecalCalculating;

    public static bool isDecalLoading;

    public static int tableIndex;

    public static bool startNewGame;

    public static bool fastRender;

    public static bool relaxMode;

    public static bool showInstructions;

    public static bool showControls;

    /// <summary>
    /// Reference width. On narrower screens or on mobile the GUI is scaled so that this width fills
    /// the screen.
    /// </summary>
    public static int widthLimit = 1280;

    public static bool isObjectInstanced;

    public static UnityScript.Lang.Array selectedObjects;

    public static int maxNumberOfElements = 100;

    public static bool isLoading;

    public static bool isLoadingFiles;

    public static bool isSaving;

    public static bool isHelping;

    public static bool isLoadingDecal;

    public static bool isTakingImage;

    public static int pipeLevel;

    public static bool[] levelsFilled = new bool[3];

    /// <summary>
    /// Active category. The three one-cell selection grids in OnGUI encode the categories as 0, 1
    /// and 2, matching the order of tableTypes.
    /// </summary>
    public static int tableType;

    public static int ballsAvailable;

    /// <summary>
    /// Display name of the selected table. It is matched against the list entries in
    /// GetIndexFromName and against the first field of tableScores records.
    /// </summary>
    public static string tableName = "01_-_First_Table";

    /// <summary>
    /// Holds "|"-separated strings whose first field is a table's display name. A matching record
    /// marks that table as completed in the preview.
    /// </summary>
    public static UnityScript.Lang.Array tableScores;

    public static int maxBalls = 3;

    public static bool lite;

    /// <summary>
    /// Taken from the same GameObject in Start. Update, RedownloadTable and UpdateTableImage poll
    /// its flags and read the downloaded list and table data from it.
    /// </summary>
    private TableDownloader tableDownloader;

    /// <summary>
    /// Reused across loads by renaming it and setting its type. A download replaces it with a new
    /// instance built from the received data.
    /// </summary>
    private PinballTable table;

    /// <summary>
    /// The preview texture. Each replacement destroys the previous texture first, so textures are
    /// not left behind on every step through the list.
    /// </summary>
    private Texture2D tableImage;

    private string tableAuthor;

    private string pair;

    /// <summary>
    /// Index into the active category's list. It is static, so the selection keeps its value after
    /// the component is recreated.
    /// </summary>
    public static int listIndex;

    public static UnityScript.Lang.Array ratedTables = new UnityScript.Lang.Array();

    /// <summary>
    /// English labels, translated through LanguageManager when drawn. Their order matches the
    /// category values 0, 1 and 2.
    /// </summary>
    private string[] tableTypes;

    private string[] tableList;

    /// <summary>
    /// Raw online records with field 0 as the file name and field 1 as the author. It stays null
    /// until TableDownloader delivers the list, and that null check keeps the merge in Update from
    /// running twice.
    /// </summary>
    private string[] longOnlineTableList;

    public static float volumeFX = 1;

    /// <summary>
    /// The music slider limits this to the range 0 to 0.5, while the sound effects slider allows 0
    /// to 1.
    /// </summary>
    public static float volumeBG = 0.5f;

    /// <summary>
    /// Float slider value; Mathf.Floor of it gives the list index, so 3.7 selects index 3.
    /// Comparing it with prevTableSliderPos on each frame tells whether the slider has stopped
    /// moving.
    /// </summary>
    private float tableSliderPos;

    private float tableSliderMaxPos;

    private float prevTableSliderPos;

    private int previousTableType;

    /// <summary>
    /// These loop counters are fields shared by several methods. A loop over i must not call a
    /// method that loops over i itself, such as IsTableCompleted.
    /// </summary>
    private int i;

    private int j;

    /// <summary>
    /// Set by GetIndexFromName. Update does not merge the downloaded online list before this is
    /// set.
    /// </summary>
    private bool isTableFound;

    /// <summary>
    /// True once a preview is shown, and cleared while the slider moves. The arrow buttons and the
    /// preview button ignore clicks until it is true again.
    /// </summary>
    private bool isImageLoaded;

    /// <summary>
    /// Set by the arrow buttons so that Update's slider branches do not start a second load for the
    /// same step. GetRating clears it, as do successful original or custom loads and clamping at
    /// either end of the list.
    /// </summary>
    private bool isButtonPressed;

    /// <summary>
    /// Enables the Online category button. It is set only once a non-empty online list has been
    /// built in Update.
    /// </summary>
    private bool isOnlineListLoaded;

    private int prevTableType;

    /// <summary>
    /// A value of -1 means no rating. Stars are drawn only when it is above 0 and the online
    /// category is active.
    /// </summary>
    private float rating;

    private string trackRanking;

    private string hash;

    private WWW getrating;

    public GUISettingss()
    {
        // Each label's position in this array equals the category value its button selects.
        tableTypes = new string[] { "Original", "Online", "Custom" };
    }

    /// <summary>
    /// Sets up the menu before the first frame: detects mobile, builds the lists, finds the current
    /// table and starts its preview. LoadTableList runs first, and the online flags are reset after
    /// it, so the Online button stays disabled until Update merges the downloaded list.
    /// </summary>
    public virtual void Start()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            isMobile = true;
        }
        // Starting equal to defaultLanguage keeps OnGUI from reloading the language on the first
        // frame.
        prevLang = defaultLanguage;
        // Existing scores are kept because the field is static and may already be filled.
        if (tableScores == null)
        {
            tableScores = new UnityScript.Lang.Array();
        }
        // Placeholder texture so OnGUI has something to draw before the first load finishes.
        tableImage = new Texture2D(200, 150);
        Cursor.visible = true;
        isImageLoaded = true;
        tableDownloader = (TableDownloader)GetComponent(typeof(TableDownloader));
        LoadTableList();
        isOnlineListLoaded = false;
        longOnlineTableList = null;
        // Places the slider on the index that GetIndexFromName found.
        tableSliderPos = listIndex;
        prevTableType = tableType;
        isDownloadingRating = false;
    }

    /// <summary>
    /// Runs once per frame. It merges the online list once it arrives, recomputes the slider range,
    /// and loads a new preview when the category changes or the slider comes to rest. It also
    /// handles the arrow and "r" keys and requests ratings for online tables.
    /// </summary>
    public virtual void Update()
    {
        if (longOnlineTableList == null)
        {
            if (isTableFound)
            {
                if (tableDownloader.isListLoaded)
                {
                    // Clearing the flag, and then filling longOnlineTableList, makes this merge
                    // run once per download.
                    tableDownloader.isListLoaded = false;
                    onlineTableList = new string[tableDownloader.tableList.Length];
                    longOnlineTableList = new string[tableDownloader.tableList.Length];
                    for (i = 0; i < tableDownloader.tableList.Length; i++)
                    {
                        longOnlineTableList[i] = tableDownloader.tableList[i];
                        onlineTableList[i] = tableDownloader.tableList[i].Split(new string[] { "|" }, StringSplitOptions.None)[0];
                        // Each online entry is a "|"-separated record whose first field is the
                        // file name; the last 5 characters of that field are cut off as the
                        // extension, so "My_Table.table" would become "My_Table". Surrounding
                        // spaces are trimmed first. A field shorter than 5 characters makes
                        // Substring throw.
                        onlineTableList[i] = onlineTableList[i].Trim().Substring(0, onlineTableList[i].Trim().Length - 5);
                        // Underscores become spaces so the names match the display format of the
                        // other lists.
                        onlineTableList[i] = onlineTableList[i].Replace("_", " ");
                    }
                    // An empty download keeps the Online button disabled.
                    if (onlineTableList.Length > 0)
                    {
                        isOnlineListLoaded = true;
                    }
                }
                else if (tableDownloader.errorLoading)
                {
                    // If the download failed, the repository's online names are used instead.
                    // longOnlineTableList stays null, so this branch rebuilds the list on every
                    // frame while errorLoading stays set, and no author can be read from raw
                    // records.
                    TableRepository tableRepository = new TableRepository();
                    string[] fileNames = tableRepository.GetOnlineTableList();
                    onlineTableList = new string[fileNames.Length];
                    for (i = 0; i < fileNames.Length; i++)
                    {
                        onlineTableList[i] = fileNames[i].Replace("_", " ");
                    }
                    if (onlineTableList.Length > 0)
                    {
                        isOnlineListLoaded = true;
                    }
                }
            }
        }
        // The highest slider value is the last index of the active list; for example, five
        // original tables give 4.
        if (tableType == PinballTable.ORIGINAL_TYPE)
        {
            tableSliderMaxPos = originalTableList.Length - 1;
        }
        else if (tableType == PinballTable.ONLINE_TYPE)
        {
            tableSliderMaxPos = onlineTableList == null ? 0 : onlineTableList.Length - 1;
        }
        else
        {
            tableSliderMaxPos = customTableList.Length - 1;
        }
        // Switching category restarts at the first table of the new list and reloads the preview.
        if (prevTableType != tableType)
        {
            listIndex = 0;
            StartCoroutine(UpdateTableImage());
        }
        prevTableType = tableType;
        // Runs when the slider is at rest, a load is pending and no arrow button was just used.
        // Original and custom tables load as soon as the slider stops. Online tables wait for the
        // mouse release, so dragging does not download every table passed over.
        if (prevTableSliderPos - tableSliderPos == 0 && !isImageLoaded && !isButtonPressed && (tableType != PinballTable.ONLINE_TYPE || (tableType == PinballTable.ONLINE_TYPE && Input.GetMouseButtonUp(0))))
        {
            if (isOnlineTableLoaded)
            {
                listIndex = (int)Mathf.Floor(tableSliderPos);
                StartCoroutine(UpdateTableImage());
            }
            else
            {
                // While a download is pending, the slider is pushed back to the table being
                // loaded.
                tableSliderPos = listIndex;
            }
        }
        else if (prevTableSliderPos - tableSliderPos == 0 && !isImageLoaded && !isButtonPressed && tableType == PinballTable.ONLINE_TYPE && Input.GetMouseButton(0))
        {
            listIndex = (int)Mathf.Floor(tableSliderPos);
            UpdateTempTableImage();
        }
        else if (prevTableSliderPos != tableSliderPos && !isButtonPressed)
        {
            // Any slider movement marks the preview stale so the next frame at rest triggers a
            // load.
            isImageLoaded = false;
        }
        prevTableSliderPos = tableSliderPos;
        // The arrow keys, unlike the arrow buttons, are not gated by isImageLoaded. Below index 0
        // the index is clamped back to 0, and a rating is still requested for online tables.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            listIndex--;
            if (listIndex >= 0)
            {
                tableSliderPos = listIndex;
                StartCoroutine(UpdateTableImage());
            }
            else
            {
                listIndex = 0;
            }
            if (!isDownloadingRating && tableType == PinballTable.ONLINE_TYPE)
            {
                StartCoroutine(GetRating());
            }
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            listIndex++;
            // Each category is checked against its own list length. Past the end, the index is
            // clamped to the last entry and no load starts.
            if (tableType == PinballTable.ORIGINAL_TYPE && listIndex < originalTableList.Length || tableType == PinballTable.ONLINE_TYPE && listIndex < onlineTableList.Length || tableType == PinballTable.CUSTOM_TYPE && listIndex < customTableList.Length)
            {
                tableSliderPos = listIndex;
                StartCoroutine(UpdateTableImage());
            }
            else
            {
                if (tableType == PinballTable.ORIGINAL_TYPE)
                {
                    listIndex = originalTableList.Length - 1;
                }
                else if (tableType == PinballTable.ONLINE_TYPE)
                {
                    listIndex = onlineTableList.Length - 1;
                }
                else
                {
                    listIndex = customTableList.Length - 1;
                }
                tableSliderPos = listIndex;
            }
            if (!isDownloadingRating && tableType == PinballTable.ONLINE_TYPE)
            {
                StartCoroutine(GetRating());
            }
        }
        // The "r" key downloads the current online table again.
        if (Input.GetKeyDown("r"))
        {
            if (tableType == PinballTable.ONLINE_TYPE)
            {
                StartCoroutine(RedownloadTable());
            }
        }
        // A mouse release on the online category asks for the current table's rating, for example
        // after letting go of the slider. isButtonPressed excludes arrow-button clicks, which
        // already made their own request.
        if (!isDownloadingRating && Input.GetKeyUp(KeyCode.Mouse0) && tableType == PinballTable.ONLINE_TYPE && !isButtonPressed)
        {
            StartCoroutine(GetRating());
        }
    }

    /// <summary>
    /// Draws the whole menu on every GUI event and writes each widget's result straight back into
    /// the static settings. Layout works in a virtual space held in maxwidth and maxheight, and the
    /// branch is chosen by whether that space is wider than it is tall.
    /// </summary>
    public virtual void OnGUI()
    {
        maxwidth = Screen.width;
        maxheight = Screen.height;
        // Example: on a 960x540 screen the scale is 960/1280 = 0.75, maxwidth becomes 1280, and
        // maxheight becomes 1280*540/960 = 720 with integer division.
        if (Screen.width < widthLimit || isMobile)
        {
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0f, new Vector3(0f, 1f, 0f)), new Vector3(1f * Screen.width / widthLimit, 1f * Screen.width / widthLimit, 1f));
            maxwidth = widthLimit;
            maxheight = widthLimit * Screen.height / Screen.width;
        }
        if (maxwidth > maxheight)
        {
            GUI.skin = skintop;
            // With a single cell, SelectionGrid returns the selection it was given unless that
            // cell is clicked, in which case it returns 0. Passing tableType - k and adding k back
            // leaves tableType unchanged, or sets it to k when button k is clicked.
            tableType = GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 400f, maxheight * 0.5f - 140f, 120f, 60f), tableType, new string[] { LanguageManager.GetText(tableTypes[0]) }, 1);
            GUI.skin = skinmiddle;
            // The Online button stays disabled until a non-empty online list exists, and the
            // Custom button is disabled while there are no custom tables.
            GUI.enabled = isOnlineListLoaded;
            tableType = 1 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 400f, maxheight * 0.5f - 80f, 120f, 60f), tableType - 1, new string[] { LanguageManager.GetText(tableTypes[1]) }, 1);
            GUI.enabled = true;
            GUI.skin = skinbottom;
            GUI.enabled = customTableList.Length > 0;
            tableType = 2 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 400f, maxheight * 0.5f - 20f, 120f, 60f), tableType - 2, new string[] { LanguageManager.GetText(tableTypes[2]) }, 1);
            GUI.enabled = true;
            if (isMobile)
            {
                GUI.skin = skinrest;
                showControls = GUI.Toggle(new Rect(maxwidth * 0.5f - 400f, maxheight * 0.5f + 125f, 300f, 60f), showControls, LanguageManager.GetText("Show Controls"));
            }
            GUI.skin = skinrest;
            GUI.DrawTexture(new Rect(maxwidth * 0.5f - 120f, maxheight * 0.5f - 140f, 240f, 180f), tableImage);
            GUI.skin = skinImage;
            // This invisible button covers the preview. A click starts the game only once the
            // preview has loaded.
            if (GUI.Button(new Rect(maxwidth * 0.5f - 120f, maxheight * 0.5f - 140f, 240f, 180f), string.Empty))
            {
                if (isImageLoaded)
                {
                    Application.LoadLevel("Game");
                }
            }
            GUI.skin = skinArrowLeft;
            if (GUI.Button(new Rect(maxwidth * 0.5f - 170f, maxheight * 0.5f - 140f, 40f, 180f), string.Empty))
            {
                if (isImageLoaded)
                {
                    listIndex--;
                    // Marks the step as a button press so Update does not treat the changed slider
                    // value as a drag. At index 0 nothing loads, so the flag is cleared again at
                    // once.
                    isButtonPressed = true;
                    if (listIndex >= 0)
                    {
                        tableSliderPos = listIndex;
                        StartCoroutine(UpdateTableImage());
                        if (!isDownloadingRating && tableType == PinballTable.ONLINE_TYPE)
                        {
                            StartCoroutine(GetRating());
                        }
                    }
                    else
                    {
                        listIndex = 0;
                        isButtonPressed = false;
                    }
                }
            }
            GUI.skin = skinArrowRight;
            if (GUI.Button(new Rect(maxwidth * 0.5f + 130f, maxheight * 0.5f - 140f, 40f, 180f), string.Empty))
            {
                if (isImageLoaded)
                {
                    listIndex++;
                    isButtonPressed = true;
                    if (tableType == PinballTable.ORIGINAL_TYPE && listIndex < originalTableList.Length || tableType == PinballTable.ONLINE_TYPE && listIndex < onlineTableList.Length || tableType == PinballTable.CUSTOM_TYPE && listIndex < customTableList.Length)
                    {
                        tableSliderPos = listIndex;
                        // Setting prevTableSliderPos too keeps Update from seeing a slider
                        // movement on the next frame.
                        prevTableSliderPos = tableSliderPos;
                        StartCoroutine(UpdateTableImage());
                        if (!isDownloadingRating && tableType == PinballTable.ONLINE_TYPE)
                        {
                            StartCoroutine(GetRating());
                        }
                    }
                    else
                    {
                        if (tableType == PinballTable.ORIGINAL_TYPE)
                        {
                            listIndex = originalTableList.Length - 1;
                        }
                        else if (tableType == PinballTable.ONLINE_TYPE)
                        {
                            listIndex = onlineTableList.Length - 1;
                        }
                        else
                        {
                            listIndex = customTableList.Length - 1;
                        }
                        tableSliderPos = listIndex;
                        prevTableSliderPos = tableSliderPos;
                        isButtonPressed = false;
                    }
                }
            }
            GUI.skin = skinrest;
            GUI.Label(new Rect(maxwidth * 0.5f - 140f, maxheight * 0.5f + 50f, 200f, 60f), tableName);
            GUI.Label(new Rect(maxwidth * 0.5f + 60f, maxheight * 0.5f + 50f, 120f, 60f), tableAuthor);
            if (rating > 0 && tableType == PinballTable.ONLINE_TYPE)
            {
                GUI.skin = emptySkin;
                GUI.Label(new Rect(maxwidth * 0.5f - 40f, maxheight * 0.5f + 100f, 32f, 32f), stars[0]);
                GUI.Label(new Rect(maxwidth * 0.5f - 24f, maxheight * 0.5f + 100f, 32f, 32f), stars[1]);
                GUI.Label(new Rect(maxwidth * 0.5f - 8f, maxheight * 0.5f + 100f, 32f, 32f), stars[2]);
                GUI.Label(new Rect(maxwidth * 0.5f + 8f, maxheight * 0.5f + 100f, 32f, 32f), stars[3]);
                GUI.Label(new Rect(maxwidth * 0.5f + 24f, maxheight * 0.5f + 100f, 32f, 32f), stars[4]);
            }
            GUI.skin = skinrest;
            // The slider is clamped before drawing, because the maximum shrinks when switching to
            // a shorter list. For example, a position of 7 drops to 2 for a three-table list.
            if (!(tableSliderPos <= tableSliderMaxPos))
            {
                tableSliderPos = tableSliderMaxPos;
            }
            tableSliderPos = GUI.HorizontalSlider(new Rect(maxwidth * 0.5f - 120f, maxheight * 0.5f + 140f, 240f, 20f), tableSliderPos, 0f, tableSliderMaxPos);
            GUI.skin = skinrest;
            showInstructions = GUI.Toggle(new Rect(maxwidth * 0.5f + 280f, maxheight * 0.5f - 140f, 300f, 60f), showInstructions, LanguageManager.GetText("Show Instructions"));
            fastRender = GUI.Toggle(new Rect(maxwidth * 0.5f + 280f, maxheight * 0.5f - 60f, 300f, 60f), fastRender, LanguageManager.GetText("Faster Render"));
            GUI.Label(new Rect(maxwidth * 0.5f + 280f, maxheight * 0.5f + 20f, 200f, 40f), LanguageManager.GetText("Sounds Volume"));
            volumeFX = GUI.HorizontalSlider(new Rect(maxwidth * 0.5f + 280f, maxheight * 0.5f + 60f, 200f, 40f), volumeFX, 0f, 1f);
            GUI.Label(new Rect(maxwidth * 0.5f + 280f, maxheight * 0.5f + 100f, 200f, 40f), LanguageManager.GetText("Music Volume"));
            volumeBG = GUI.HorizontalSlider(new Rect(maxwidth * 0.5f + 280f, maxheight * 0.5f + 140f, 200f, 40f), volumeBG, 0f, 0.5f);
        }
        else
        {
            // The portrait layout draws the same controls shifted 150 units left, with the
            // category buttons in a row above the preview.
            int offset = -150;
            GUI.skin = skinleft;
            tableType = GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 180f + offset, maxheight * 0.5f - 240f, 120f, 60f), tableType, new string[] { LanguageManager.GetText(tableTypes[0]) }, 1);
            GUI.skin = skincenter;
            GUI.enabled = isOnlineListLoaded;
            tableType = 1 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 60f + offset, maxheight * 0.5f - 240f, 120f, 60f), tableType - 1, new string[] { LanguageManager.GetText(tableTypes[1]) }, 1);
            GUI.enabled = true;
            GUI.skin = skinright;
            GUI.enabled = customTableList.Length > 0;
            tableType = 2 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f + 60f + offset, maxheight * 0.5f - 240f, 120f, 60f), tableType - 2, new string[] { LanguageManager.GetText(tableTypes[2]) }, 1);
            GUI.enabled = true;
            if (isMobile)
            {
                GUI.skin = skinrest;
                showControls = GUI.Toggle(new Rect(maxwidth * 0.5f + 280f + offset, maxheight * 0.5f - 220f, 300f, 60f), showControls, LanguageManager.GetText("Show Controls"));
            }
            GUI.skin = skinrest;
            GUI.DrawTexture(new Rect(maxwidth * 0.5f - 120f + offset, maxheight * 0.5f - 140f, 240f, 180f), tableImage);
            GUI.skin = skinImage;
            if (GUI.Button(new Rect(maxwidth * 0.5f - 120f + offset, maxheight * 0.5f - 140f, 240f, 180f), string.Empty))
            {
                if (isImageLoaded)
                {
                    Application.LoadLevel("Game");
                }
            }
            GUI.skin = skinArrowLeft;
            if (GUI.Button(new Rect(maxwidth * 0.5f - 170f + offset, maxheight * 0.5f - 140f, 40f, 180f), string.Empty))
            {
                if (isImageLoaded)
                {
                    listIndex--;
                    isButtonPressed = true;
                    if (listIndex >= 0)
                    {
                        tableSliderPos = listIndex;
                        StartCoroutine(UpdateTableImage());
                        if (!isDownloadingRating && tableType == PinballTable.ONLINE_TYPE)
                        {
                            StartCoroutine(GetRating());
                        }
                    }
                    else
                    {
                        listIndex = 0;
                        isButtonPressed = false;
                    }
                }
            }
            GUI.skin = skinArrowRight;
            if (GUI.Button(new Rect(maxwidth * 0.5f + 130f + offset, maxheight * 0.5f - 140f, 40f, 180f), string.Empty))
            {
                if (isImageLoaded)
                {
                    listIndex++;
                    isButtonPressed = true;
                    if (tableType == PinballTable.ORIGINAL_TYPE && listIndex < originalTableList.Length || tableType == PinballTable.ONLINE_TYPE && listIndex < onlineTableList.Length || tableType == PinballTable.CUSTOM_TYPE && listIndex < customTableList.Length)
                    {
                        tableSliderPos = listIndex;
                        prevTableSliderPos = tableSliderPos;
                        StartCoroutine(UpdateTableImage());
                        if (!isDownloadingRating && tableType == PinballTable.ONLINE_TYPE)
                        {
                            StartCoroutine(GetRating());
                        }
                    }
                    else
                    {
                        if (tableType == PinballTable.ORIGINAL_TYPE)
                        {
                            listIndex = originalTableList.Length - 1;
                        }
                        else if (tableType == PinballTable.ONLINE_TYPE)
                        {
                            listIndex = onlineTableList.Length - 1;
                        }
                        else
                        {
                            listIndex = customTableList.Length - 1;
                        }
                        tableSliderPos = listIndex;
                        prevTableSliderPos = tableSliderPos;
                        isButtonPressed = false;
                    }
                }
            }
            GUI.skin = skinrest;
            GUI.Label(new Rect(maxwidth * 0.5f - 140f + offset, maxheight * 0.5f + 50f, 200f, 60f), tableName);
            GUI.Label(new Rect(maxwidth * 0.5f + 60f + offset, maxheight * 0.5f + 50f, 120f, 60f), tableAuthor);
            if (rating > 0 && tableType == PinballTable.ONLINE_TYPE)
            {
                GUI.skin = emptySkin;
                GUI.Label(new Rect(maxwidth * 0.5f - 40f + offset, maxheight * 0.5f + 100f, 32f, 32f), stars[0]);
                GUI.Label(new Rect(maxwidth * 0.5f - 24f + offset, maxheight * 0.5f + 100f, 32f, 32f), stars[1]);
                GUI.Label(new Rect(maxwidth * 0.5f - 8f + offset, maxheight * 0.5f + 100f, 32f, 32f), stars[2]);
                GUI.Label(new Rect(maxwidth * 0.5f + 8f + offset, maxheight * 0.5f + 100f, 32f, 32f), stars[3]);
                GUI.Label(new Rect(maxwidth * 0.5f + 24f + offset, maxheight * 0.5f + 100f, 32f, 32f), stars[4]);
            }
            GUI.skin = skinrest;
            if (!(tableSliderPos <= tableSliderMaxPos))
            {
                tableSliderPos = tableSliderMaxPos;
            }
            tableSliderPos = GUI.HorizontalSlider(new Rect(maxwidth * 0.5f - 120f + offset, maxheight * 0.5f + 140f, 240f, 20f), tableSliderPos, 0f, tableSliderMaxPos);
            GUI.skin = skinrest;
            showInstructions = GUI.Toggle(new Rect(maxwidth * 0.5f + 280f + offset, maxheight * 0.5f - 140f, 300f, 60f), showInstructions, LanguageManager.GetText("Show Instructions"));
            fastRender = GUI.Toggle(new Rect(maxwidth * 0.5f + 280f + offset, maxheight * 0.5f - 60f, 300f, 60f), fastRender, LanguageManager.GetText("Faster Render"));
            GUI.Label(new Rect(maxwidth * 0.5f + 280f + offset, maxheight * 0.5f + 20f, 200f, 40f), LanguageManager.GetText("Sounds Volume"));
            volumeFX = GUI.HorizontalSlider(new Rect(maxwidth * 0.5f + 280f + offset, maxheight * 0.5f + 60f, 200f, 40f), volumeFX, 0f, 1f);
            GUI.Label(new Rect(maxwidth * 0.5f + 280f + offset, maxheight * 0.5f + 100f, 200f, 40f), LanguageManager.GetText("Music Volume"));
            volumeBG = GUI.HorizontalSlider(new Rect(maxwidth * 0.5f + 280f + offset, maxheight * 0.5f + 140f, 200f, 40f), volumeBG, 0f, 0.5f);
        }
        GUI.skin = skinrest;
        // When PlayIntroSound's two version fields differ, and neither GUIAbout.unibill nor
        // PlayIntroSound.mobile is set, a button opens a per-platform download. On Linux the link
        // is opened through the xdg-open command.
        if (PlayIntroSound.publmayorversion != PlayIntroSound.mayorversion)
        {
            if (!GUIAbout.unibill)
            {
                if (!PlayIntroSound.mobile)
                {
                    if (GUI.Button(new Rect(maxwidth / 2 - 130, maxheight - 140, 260f, 60f), LanguageManager.GetText("Download New Version")))
                    {
                        if (Application.platform == RuntimePlatform.OSXPlayer)
                        {
                            Application.OpenURL("http://www.pinball-tables.example/Pinball/downloads/MacOSX/Pinball.zip");
                        }
                        if (Application.platform == RuntimePlatform.WindowsPlayer)
                        {
                            Application.OpenURL("http://www.pinball-tables.example/Pinball/downloads/Windows/Pinball.zip");
                        }
                        if (Application.platform == RuntimePlatform.LinuxPlayer)
                        {
                            Boo.Lang.Builtins.shell("xdg-open", "http://www.pinball-tables.example/Pinball/downloads/Linux/Pinball.zip");
                        }
                    }
                }
            }
        }
        // Twelve one-cell grids, one per flag skin, use the same offset trick as the category
        // buttons to pick a language index from 0 to 11. skinFlags needs at least twelve entries.
        GUI.skin = skinFlags[0];
        defaultLanguage = GUI.SelectionGrid(new Rect(maxwidth / 2 - 360, maxheight - 60, 60f, 60f), defaultLanguage, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[1];
        defaultLanguage = 1 + GUI.SelectionGrid(new Rect(maxwidth / 2 - 300, maxheight - 60, 60f, 60f), defaultLanguage - 1, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[2];
        defaultLanguage = 2 + GUI.SelectionGrid(new Rect(maxwidth / 2 - 240, maxheight - 60, 60f, 60f), defaultLanguage - 2, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[3];
        defaultLanguage = 3 + GUI.SelectionGrid(new Rect(maxwidth / 2 - 180, maxheight - 60, 60f, 60f), defaultLanguage - 3, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[4];
        defaultLanguage = 4 + GUI.SelectionGrid(new Rect(maxwidth / 2 - 120, maxheight - 60, 60f, 60f), defaultLanguage - 4, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[5];
        defaultLanguage = 5 + GUI.SelectionGrid(new Rect(maxwidth / 2 - 60, maxheight - 60, 60f, 60f), defaultLanguage - 5, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[6];
        defaultLanguage = 6 + GUI.SelectionGrid(new Rect(maxwidth / 2 - 0, maxheight - 60, 60f, 60f), defaultLanguage - 6, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[7];
        defaultLanguage = 7 + GUI.SelectionGrid(new Rect(maxwidth / 2 + 60, maxheight - 60, 60f, 60f), defaultLanguage - 7, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[8];
        defaultLanguage = 8 + GUI.SelectionGrid(new Rect(maxwidth / 2 + 120, maxheight - 60, 60f, 60f), defaultLanguage - 8, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[9];
        defaultLanguage = 9 + GUI.SelectionGrid(new Rect(maxwidth / 2 + 180, maxheight - 60, 60f, 60f), defaultLanguage - 9, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[10];
        defaultLanguage = 10 + GUI.SelectionGrid(new Rect(maxwidth / 2 + 240, maxheight - 60, 60f, 60f), defaultLanguage - 10, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[11];
        defaultLanguage = 11 + GUI.SelectionGrid(new Rect(maxwidth / 2 + 300, maxheight - 60, 60f, 60f), defaultLanguage - 11, new string[] { string.Empty }, 1);
        // The language is reloaded only when the choice changed this frame.
        if (defaultLanguage != prevLang)
        {
            StartCoroutine(LanguageManager.LoadLanguage(defaultLanguage));
        }
        prevLang = defaultLanguage;
    }

    /// <summary>
    /// Fills the three display lists from TableRepository and locates tableName in the active one.
    /// It then starts the preview load and, for the online category, a rating request.
    /// GetIndexFromName must run after the lists are built, because it searches them.
    /// </summary>
    public virtual void LoadTableList()
    {
        TableRepository tableRepository = new TableRepository();
        string[] fileNames = tableRepository.GetOriginalTableList();
        originalTableList = new string[fileNames.Length];
        for (i = 0; i < fileNames.Length; i++)
        {
            originalTableList[i] = fileNames[i].Replace("_", " ");
        }
        fileNames = tableRepository.GetCustomTableList();
        customTableList = new string[fileNames.Length];
        for (i = 0; i < fileNames.Length; i++)
        {
            customTableList[i] = fileNames[i].Replace("_", " ");
        }
        fileNames = tableRepository.GetOnlineTableList();
        onlineTableList = new string[fileNames.Length];
        for (i = 0; i < fileNames.Length; i++)
        {
            onlineTableList[i] = fileNames[i].Replace("_", " ");
        }
        GetIndexFromName();
        StartCoroutine(UpdateTableImage());
        if (!isDownloadingRating && tableType == PinballTable.ONLINE_TYPE)
        {
            StartCoroutine(GetRating());
        }
    }

    /// <summary>
    /// Downloads the current online table again and overwrites its local copy. Each frame it polls
    /// TableDownloader until the data arrives, an error occurs, or a mouse click cancels the wait
    /// by raising errorLoading. On failure it falls back to the local copy, and failing that to the
    /// first original table.
    /// </summary>
    public virtual IEnumerator RedownloadTable()
    {
        UnityEngine.Object.Destroy(tableImage);
        tableImage = UnityEngine.Object.Instantiate(loadingImage);
        isOnlineTableLoaded = false;
        string innerTName = tableName.Replace(" ", "_");
        StartCoroutine(tableDownloader.DownloadTable(innerTName));
        while (!tableDownloader.isTableLoaded)
        {
            if (tableDownloader.errorLoading || Input.GetKeyDown(KeyCode.Mouse0))
            {
                tableDownloader.errorLoading = true;
                break;
            }
            yield return null;
        }
        // Another coroutine may have completed a load during the wait and set the flag, in which
        // case this result is dropped.
        if (!isOnlineTableLoaded)
        {
            if (!tableDownloader.errorLoading)
            {
                table = new PinballTable(innerTName, tableDownloader.tableData);
                if (table.LoadOnlineTable())
                {
                    UnityEngine.Object.Destroy(tableImage);
                    tableImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
                    tableImage.LoadImage(table.imageData);
                    isImageLoaded = true;
                    isOnlineTableLoaded = true;
                    table.tableName = innerTName;
                    table.SaveOnlineTable();
                    // The table's content was just replaced, so its completion record is removed
                    // from tableScores.
                    ResetCompletedTable();
                }
            }
            else
            {
                if (table == null)
                {
                    table = new PinballTable(innerTName, tableType);
                }
                else
                {
                    table.tableName = innerTName;
                    table.tableType = tableType;
                }
                if (table.LoadOfflineTable())
                {
                    tableAuthor = "by: " + table.author;
                    UnityEngine.Object.Destroy(tableImage);
                    tableImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
                    tableImage.LoadImage(table.imageData);
                    isImageLoaded = true;
                    isOnlineTableLoaded = true;
                }
                else
                {
                    // Neither the download nor a local copy worked, so the menu switches to the
                    // first original table.
                    listIndex = 0;
                    tableType = PinballTable.ORIGINAL_TYPE;
                    tableName = GUISettingss.originalTableList[listIndex];
                    innerTName = tableName.Replace(" ", "_");
                    if (table == null)
                    {
                        table = new PinballTable(innerTName, PinballTable.ORIGINAL_TYPE);
                    }
                    else
                    {
                        table.tableName = innerTName;
                        table.tableType = PinballTable.ORIGINAL_TYPE;
                    }
                    if (table.LoadOriginalTable())
                    {
                        UnityEngine.Object.Destroy(tableImage);
                        tableImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
                        tableImage.LoadImage(table.imageData);
                        tableAuthor = "by: " + table.author;
                        isImageLoaded = true;
                        isOnlineTableLoaded = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives a preview without waiting while the online slider is held: it updates the author and
    /// name, then tries only a local copy. If that works, isImageLoaded becomes true and the mouse
    /// release in Update starts no load. Otherwise the flag stays false and the release starts
    /// UpdateTableImage, which downloads.
    /// </summary>
    public virtual void UpdateTempTableImage()
    {
        string tableTName = string.Empty;
        if (longOnlineTableList != null)
        {
            if (longOnlineTableList.Length > listIndex)
            {
                string[] fields = longOnlineTableList[listIndex].Split(new string[] { "|" }, StringSplitOptions.None);
                // Reads field 1 of the raw record, so each record needs at least two "|" fields.
                tableAuthor = "by: " + fields[1].Trim();
            }
        }
        if (onlineTableList != null)
        {
            if (onlineTableList.Length > listIndex)
            {
                tableName = onlineTableList[listIndex];
            }
        }
        tableTName = tableName.Replace(" ", "_");
        table = new PinballTable(tableTName, tableType);
        if (table.LoadOfflineTable())
        {
            UnityEngine.Object.Destroy(tableImage);
            tableImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
            tableImage.LoadImage(table.imageData);
            if (IsTableCompleted())
            {
                tableImage.SetPixels(169, 119, 20, 20, checkedImage.GetPixels());
                tableImage.Apply();
            }
            isImageLoaded = true;
            isOnlineTableLoaded = true;
        }
        else
        {
            UnityEngine.Object.Destroy(tableImage);
            tableImage = UnityEngine.Object.Instantiate(loadingImage);
        }
    }

    /// <summary>
    /// Loads the table at listIndex in the active category and rebuilds the preview, stamping a
    /// check mark on completed tables. Online tables come from a local copy when one exists;
    /// otherwise the coroutine downloads the table and saves it, polling each frame, and a mouse
    /// click cancels the wait. It is started again for every step, so several instances can
    /// overlap.
    /// </summary>
    public virtual IEnumerator UpdateTableImage()
    {
        // Hides the stars until a new rating arrives.
        rating = -1;
        string tableTName = string.Empty;
        if (tableType == PinballTable.ONLINE_TYPE)
        {
            if (longOnlineTableList != null)
            {
                if (longOnlineTableList.Length > listIndex)
                {
                    string[] fields = longOnlineTableList[listIndex].Split(new string[] { "|" }, StringSplitOptions.None);
                    // The author from the raw record is shown at once, then replaced by
                    // table.author if a local copy loads.
                    tableAuthor = "by: " + fields[1].Trim();
                }
            }
            if (onlineTableList != null)
            {
                if (onlineTableList.Length > listIndex)
                {
                    tableName = onlineTableList[listIndex];
                }
            }
            tableTName = tableName.Replace(" ", "_");
            if (table == null)
            {
                table = new PinballTable(tableTName, tableType);
            }
            else
            {
                table.tableName = tableTName;
                table.tableType = tableType;
            }
            if (table.LoadOfflineTable())
            {
                UnityEngine.Object.Destroy(tableImage);
                tableImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
                tableImage.LoadImage(table.imageData);
                if (IsTableCompleted())
                {
                    // Unity's pixel origin is bottom-left, so the block covering x 169 to 188 and
                    // y 119 to 138 sits near the top-right of a 200x150 image. LoadImage resizes
                    // the texture to the loaded image, so the image must be at least 189 by 139
                    // pixels.
                    tableImage.SetPixels(169, 119, 20, 20, checkedImage.GetPixels());
                    tableImage.Apply();
                }
                tableAuthor = "by: " + table.author;
                isImageLoaded = true;
                isOnlineTableLoaded = true;
            }
            else
            {
                UnityEngine.Object.Destroy(tableImage);
                tableImage = UnityEngine.Object.Instantiate(loadingImage);
                isOnlineTableLoaded = false;
                StartCoroutine(tableDownloader.DownloadTable(tableTName));
                while (!tableDownloader.isTableLoaded)
                {
                    if (tableDownloader.errorLoading || Input.GetKeyDown(KeyCode.Mouse0))
                    {
                        tableDownloader.errorLoading = true;
                        break;
                    }
                    yield return null;
                }
                if (!isOnlineTableLoaded)
                {
                    if (!tableDownloader.errorLoading)
                    {
                        table = new PinballTable(tableTName, tableDownloader.tableData);
                        if (table.LoadOnlineTable())
                        {
                            UnityEngine.Object.Destroy(tableImage);
                            tableImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
                            tableImage.LoadImage(table.imageData);
                            if (IsTableCompleted())
                            {
                                tableImage.SetPixels(169, 119, 20, 20, checkedImage.GetPixels());
                                tableImage.Apply();
                            }
                            isImageLoaded = true;
                            isOnlineTableLoaded = true;
                            table.tableName = tableTName;
                            table.SaveOnlineTable();
                        }
                    }
                    else if (listIndex == 0)
                    {
                        tableType = PinballTable.ORIGINAL_TYPE;
                        tableName = GUISettingss.originalTableList[listIndex];
                        tableTName = tableName.Replace(" ", "_");
                        if (table == null)
                        {
                            table = new PinballTable(tableTName, PinballTable.ORIGINAL_TYPE);
                        }
                        else
                        {
                            table.tableName = tableTName;
                            table.tableType = PinballTable.ORIGINAL_TYPE;
                        }
                        if (table.LoadOriginalTable())
                        {
                            UnityEngine.Object.Destroy(tableImage);
                            tableImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
                            tableImage.LoadImage(table.imageData);
                            if (IsTableCompleted())
                            {
                                tableImage.SetPixels(169, 119, 20, 20, checkedImage.GetPixels());
                                tableImage.Apply();
                            }
                            tableAuthor = "by: " + table.author;
                            isImageLoaded = true;
                            isOnlineTableLoaded = true;
                        }
                    }
                    else
                    {
                        // Any later failed download steps back one table and shows its local copy.
                        // For example, a failure at index 4 shows index 3. If index 3 has no local
                        // copy either, the loading image stays.
                        tableName = GUISettingss.onlineTableList[--listIndex];
                        tableTName = tableName.Replace(" ", "_");
                        if (table == null)
                        {
                            table = new PinballTable(tableTName, tableType);
                        }
                        else
                        {
                            table.tableName = tableTName;
                            table.tableType = tableType;
                        }
                        if (table.LoadOfflineTable())
                        {
                            UnityEngine.Object.Destroy(tableImage);
                            tableImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
                            tableImage.LoadImage(table.imageData);
                            if (IsTableCompleted())
                            {
                                tableImage.SetPixels(169, 119, 20, 20, checkedImage.GetPixels());
                                tableImage.Apply();
                            }
                            tableAuthor = "by: " + table.author;
                            isImageLoaded = true;
                            isOnlineTableLoaded = true;
                        }
                    }
                }
            }
        }
        else if (tableType == PinballTable.ORIGINAL_TYPE)
        {
            tableName = GUISettingss.originalTableList[listIndex];
            tableTName = tableName.Replace(" ", "_");
            if (table == null)
            {
                table = new PinballTable(tableTName, tableType);
            }
            else
            {
                table.tableName = tableTName;
                table.tableType = tableType;
            }
            // The texture is replaced before loading, so if LoadOriginalTable fails the preview
            // shows a new, unloaded texture and isButtonPressed stays set.
            UnityEngine.Object.Destroy(tableImage);
            tableImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
            if (table.LoadOriginalTable())
            {
                tableImage.LoadImage(table.imageData);
                if (IsTableCompleted())
                {
                    tableImage.SetPixels(169, 119, 20, 20, checkedImage.GetPixels());
                    tableImage.Apply();
                }
                tableAuthor = "by: " + table.author;
                isImageLoaded = true;
                isOnlineTableLoaded = true;
                isButtonPressed = false;
            }
        }
        else
        {
            tableName = GUISettingss.customTableList[listIndex];
            tableTName = tableName.Replace(" ", "_");
            if (table == null)
            {
                table = new PinballTable(tableTName, tableType);
            }
            else
            {
                table.tableName = tableTName;
                table.tableType = tableType;
            }
            UnityEngine.Object.Destroy(tableImage);
            tableImage = new Texture2D(200, 150, TextureFormat.ARGB32, mipmap: false);
            if (table.LoadCustomTable())
            {
                tableImage.LoadImage(table.imageData);
                if (IsTableCompleted())
                {
                    tableImage.SetPixels(169, 119, 20, 20, checkedImage.GetPixels());
                    tableImage.Apply();
                }
                tableAuthor = "by: " + table.author;
                isImageLoaded = true;
                isOnlineTableLoaded = true;
                isButtonPressed = false;
            }
        }
    }

    /// <summary>
    /// Returns true when a tableScores record's first "|" field equals tableName. It loops over the
    /// shared field i.
    /// </summary>
    public virtual bool IsTableCompleted()
    {
        pair = string.Empty;
        for (i = 0; i < tableScores.length; i++)
        {
            pair = (tableScores[i] as string).Split(new string[] { "|" }, StringSplitOptions.None)[0];
            if (pair.Equals(tableName))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes only the first record for tableName. The break right after RemoveAt stops the loop
    /// before the shifted entries are indexed.
    /// </summary>
    public virtual void ResetCompletedTable()
    {
        pair = string.Empty;
        for (i = 0; i < tableScores.length; i++)
        {
            pair = (tableScores[i] as string).Split(new string[] { "|" }, StringSplitOptions.None)[0];
            if (pair.Equals(tableName))
            {
                tableScores.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Finds tableName in the active category's list and falls back to index 0 when it is absent.
    /// It then sets isTableFound, which Update waits for before merging the online list.
    /// </summary>
    public virtual void GetIndexFromName()
    {
        tableList = null;
        if (tableType == PinballTable.ORIGINAL_TYPE)
        {
            tableList = originalTableList;
        }
        else if (tableType == PinballTable.ONLINE_TYPE)
        {
            tableList = onlineTableList;
        }
        else
        {
            tableList = customTableList;
        }
        listIndex = 0;
        for (j = 0; j < tableList.Length; j++)
        {
            if (tableList[j].Equals(tableName))
            {
                listIndex = j;
                break;
            }
        }
        isTableFound = true;
    }

    /// <summary>
    /// Rounds the rating to the nearest half star: star k is full above k - 0.25 and half above k -
    /// 0.75. For example, 3.4 gives three full stars, a half star (3.4 &gt; 3.25) and an empty one.
    /// A rating of -1 leaves all five empty.
    /// </summary>
    public virtual void RatingToStars()
    {
        for (i = 1; i < 6; i++)
        {
            if (!(rating <= i - 0.25f))
            {
                stars[i - 1] = fullstar;
            }
            else if (!(rating <= i - 0.75f))
            {
                stars[i - 1] = halfstar;
            }
            else
            {
                stars[i - 1] = emptystar;
            }
        }
    }

    /// <summary>
    /// Requests the current online table's rating and stores it in rating, then refreshes the star
    /// textures. Callers must leave listIndex inside onlineTableList. On return it clears
    /// isDownloadingRating and isButtonPressed, which lets new requests and Update's slider logic
    /// run again.
    /// </summary>
    public virtual IEnumerator GetRating()
    {
        isDownloadingRating = true;
        // The name is captured before the request so that, after the wait, the answer can be
        // dropped when the selection has moved to another table, or past the online list's end, in
        // the meantime.
        string tableRanking = onlineTableList[listIndex].Replace(" ", "_");
        // The file name plus a fixed suffix is passed to Md5.Md5Sum, and the result is sent as the
        // Hash query parameter next to the table name.
        hash = Md5.Md5Sum(tableRanking + "RATING_HASH_SALT_PLACEHOLDER");
        getrating = new WWW("http://www.pinball-tables.example/Pinball/GetRating.php?Table=" + tableRanking + "&Hash=" + hash);
        yield return getrating;
        // The bound check comes first, since Update may replace onlineTableList with a shorter
        // list during the wait.
        if (listIndex < onlineTableList.Length && tableRanking.Equals(onlineTableList[listIndex].Replace(" ", "_")))
        {
            if (getrating.error != null)
            {
                rating = -1;
            }
            else
            {
                // The response body is parsed as a float; an HTTP error leaves the rating at -1.
                rating = UnityBuiltins.parseFloat(getrating.text);
            }
        }
        else
        {
            rating = -1;
        }
        RatingToStars();
        isDownloadingRating = false;
        isButtonPressed = false;
    }

    /// <summary>
    /// Index of the chosen language, 0 to 11, set by the flag buttons and passed to
    /// LanguageManager.LoadLanguage.
    /// </summary>
    public static int defaultLanguage;

    public static string langsVersions;

    public GUISkin[] skinFlags;

    private int prevLang;

    /// <summary>
    /// Width and height of the virtual layout space. They equal the screen size unless OnGUI scales
    /// the GUI to widthLimit.
    /// </summary>
    private int maxwidth;

    private int maxheight;

    /// <summary>
    /// Set in Start on Android and iOS. It forces the scaled layout and shows the Show Controls
    /// toggle.
    /// </summary>
    private bool isMobile;

    public static bool gamePad;
}
