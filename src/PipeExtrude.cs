/*
 * Builds and keeps current a pipe mesh that runs between two tube ends, while a level is being
 * edited. Start reads curve type, mesh type and level from '*'-separated fields in a parent
 * object's name. It swaps in matching prefabs, meshes and materials, stacks height pieces and
 * raises the pipe by two units per level. During editing, Update calls DrawStraight, DrawSin or
 * DrawAround each frame; these rebuild the path only while the parent FloorControl reports
 * movement or while hasModified is set. When movement stops, the current settings are written back
 * into the name. When play starts, Update gives the built mesh to the collider.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
[UnityEngine.AddComponentMenu("Elements/Extruding/PipeExtrude")]
public class PipeExtrude : MonoBehaviour
{
    public bool autoCalculateOrientation = true;
    /// <summary>
    /// Passed straight to MeshExtrusion.ExtrudeMesh on every matrix-based build; the tube-renderer
    /// path (meshType 0) does not use it.
    /// </summary>
    public bool invertFaces;
    /// <summary>
    /// Start of every sampled path: each Draw method begins at this transform's position and
    /// forward. Its parent becomes otherParent, the second end the pipe joins.
    /// </summary>
    public Transform contactTube;
    public GameObject ring;
    /// <summary>
    /// The meshes, saucerMeshes, turbineMeshes, pipeCurves and pipeHeights arrays are all indexed
    /// by meshType, so each needs an entry at every meshType value that can appear in the name.
    /// </summary>
    public Mesh[] turbineMeshes;
    public Mesh[] saucerMeshes;
    public GameObject entrance;
    public GameObject turbine;
    public Mesh[] meshes;
    public GameObject[] pipeCurves;
    public GameObject[] pipeHeights;
    public bool isBallEntrance;
    /// <summary>
    /// Index 5 is used whenever meshType is 1; for every other meshType the index is
    /// GUISettingss.tableIndex, kept in textType.
    /// </summary>
    public Material[] myMaterials;
    public GameObject myEntrance;

    private MeshFilter entranceRenderer;
    private MeshFilter turbineRenderer;

    private string origName;

    private GameObject theElementParent;
    private Transform myParent;
    private Transform otherParent;
    private FloorControl parentControl;
    /// <summary>
    /// True from the first rebuild frame of a movement until the first frame with no rebuild. It
    /// gates one-time setup on entry and the name rewrite on exit.
    /// </summary>
    private bool isParentMoving;

    /// <summary>
    /// Extra yaw applied to an end parent in DrawAround when that end is near its limit; the arc
    /// then turns only the remaining 90 - theAngle degrees.
    /// </summary>
    private float theAngle;
    private float theAngle2;

    private Vector3 theLookUp;
    private float theLookUpMag;
    private int intMag;

    private int i;
    private int j;
    private int k;
    private float multiplier;

    private float remainingZ;
    private int bendIndex;

    private Vector3 rotPoint;
    private Vector3 limitVect;

    private MeshCollider myCollider;
    /// <summary>
    /// +1 when myParent lies at lower x than otherParent, -1 when at higher x. It mirrors every
    /// turn, arc and offset in DrawAround. When the x values are equal it keeps its previous value,
    /// which is 0 before the first assignment.
    /// </summary>
    private float sign;

    /// <summary>
    /// True when the grandparent's name lacks "_Out". Only this side starts CallDraw, and the side
    /// decides which grandparent supplies the settings name.
    /// </summary>
    private bool imHoleIn;

    /// <summary>
    /// Section matrices from contactTube toward myTransform, in myTransform's local space, for mesh
    /// types other than 0. DrawAround appends sections2 to it before extruding.
    /// </summary>
    private Array sections;
    /// <summary>
    /// Sections built from myTransform backward in DrawAround. Unshift prepends each one, so the
    /// list reads in path order and can follow sections directly.
    /// </summary>
    private Array sections2;
    private Matrix4x4[] finalSections;
    private Mesh srcMesh;
    private Transform myTransform;

    /// <summary>
    /// Edge data derived from srcMesh. It is rebuilt each time srcMesh is reassigned, so the two
    /// stay matched when ExtrudeMesh gets them.
    /// </summary>
    private MeshExtrusion.Edge[] precomputedEdges;
    private bool isInGame;
    private Matrix4x4 worldToLocal;

    private Transform obstacleTr;
    /// <summary>
    /// Length of each curved step in DrawAround's turns, scaled by multiplier in DrawSin.
    /// </summary>
    private float theMagnitude = 0.7673005f;
    /// <summary>
    /// Helper transform walked forward from contactTube to sample the path. tempGO2 walks back from
    /// myTransform in DrawAround. Both are created in Start and destroyed in OnDestroy.
    /// </summary>
    private GameObject tempGO1;
    private GameObject tempGO2;

    private int arcSteps;
    private string[] namePieces;
    /// <summary>
    /// Forces a rebuild when the parent is not moving. Each Draw method clears it after building;
    /// CallDraw sets it again.
    /// </summary>
    private bool hasModified;

    /// <summary>
    /// meshType selects prefab, mesh and material sets and picks tube-renderer (0) or matrix
    /// extrusion (other values). curveType selects the Draw method: 0 straight, 1 sine, any other
    /// value around.
    /// </summary>
    private int meshType = 0;
    private int curveType = 0;
    private GameObject thePipe;
    private GameObject[] thePipeExts;

    private GameObject tempGO;
    /// <summary>
    /// Level from name field 6. The pipe is raised 2 units per level, rings are named with it, and
    /// it marks slot level-1 in GUISettingss.levelsFilled.
    /// </summary>
    private int myLevel;
    private GameObject[] rings;
    /// <summary>
    /// Rings made by the latest build. The next build destroys all of them before placing new ones.
    /// </summary>
    private Array ringArray;
    private Rigidbody theBall;
    private bool isBallIn;
    private GameObject tempRing;
    private string[] tempRingName;
    /// <summary>
    /// Set every editing frame so that the first frame of play swaps the collider mesh exactly
    /// once, then clears it.
    /// </summary>
    private bool isColTrigger;

    private TubeRendering tubeRender;
    /// <summary>
    /// Last GUISettingss.tableIndex applied. Update compares against it to detect a material table
    /// change.
    /// </summary>
    private int textType;

    public virtual void Start()
    {
        // Start must create these containers and look up the transforms before the first Update,
        // because every Draw method uses them.
        tubeRender = new TubeRendering();
        sections = new Array();
        sections2 = new Array();
        ringArray = new Array();
        entranceRenderer = entrance.GetComponent(typeof(MeshFilter)) as MeshFilter;
        turbineRenderer = turbine.GetComponent(typeof(MeshFilter)) as MeshFilter;
        myTransform = transform;
        // The "Ext" child holds the MeshFilter whose mesh each build overwrites, and the
        // MeshCollider that receives it at play start.
        obstacleTr = myTransform.Find("Ext");
        myCollider = obstacleTr.GetComponent(typeof(MeshCollider)) as MeshCollider;
        isInGame = Application.loadedLevelName.Equals("Game");
        myParent = myTransform.parent;
        thePipe = myParent.Find("Pipe_1").gameObject;
        // FloorControl sits on the grandparent. Its isMoving flag is what triggers rebuilds in the
        // Draw methods.
        parentControl = myParent.parent.GetComponent(typeof(FloorControl)) as FloorControl;
        otherParent = contactTube.parent;
        // The settings name lives on one grandparent for both ends. The in side reads its own; the
        // other side reads the contact tube's grandparent, so both read the same object.
        imHoleIn = !myParent.parent.name.Contains("_Out");
        if (imHoleIn)
        {
            theElementParent = myParent.parent.gameObject;
        }
        else
        {
            theElementParent = otherParent.parent.gameObject;
        }
        origName = theElementParent.name;
        namePieces = origName.Split('*');
        // A name with more than four fields carries curve type (4), mesh type (5) and level (6). A
        // higher level raises the shared pipeLevel and marks its levelsFilled slot.
        if (namePieces.Length > 4)
        {
            curveType = UnityBuiltins.parseInt(namePieces[4]);
            meshType = UnityBuiltins.parseInt(namePieces[5]);
            myLevel = UnityBuiltins.parseInt(namePieces[6]);
            if ((GUISettingss.pipeLevel < myLevel))
            {
                GUISettingss.pipeLevel = myLevel;
                GUISettingss.levelsFilled[myLevel - 1] = true;
            }
            if (imHoleIn)
            {
                // Forces the first few frames to rebuild even though nothing is moving yet.
                StartCoroutine(CallDraw());
            }
        }
        else
        {
            // A name without the extra fields takes the current global level, and no forced draw
            // is started.
            myLevel = GUISettingss.pipeLevel;
        }
        textType = GUISettingss.tableIndex;
        // Replaces the Pipe_1 placeholder with the curve prefab for meshType at the same pose. The
        // placeholder is destroyed once materials are set.
        tempGO = (GameObject)(Instantiate(pipeCurves[meshType], thePipe.transform.position, thePipe.transform.rotation));
        tempGO.transform.parent = myParent;
        // Mesh type 1 uses material 5 on the curve, the entrance and the Ext object; other types
        // use the current table index.
        if ((meshType == 1))
        {
            tempGO.GetComponent<Renderer>().material = myMaterials[5];
            myEntrance.GetComponent<Renderer>().material = myMaterials[5];
            obstacleTr.GetComponent<Renderer>().material = myMaterials[5];
            myEntrance.GetComponent<Renderer>().material = myMaterials[5];
        }
        else
        {
            tempGO.GetComponent<Renderer>().material = myMaterials[textType];
            myEntrance.GetComponent<Renderer>().material = myMaterials[textType];
            obstacleTr.GetComponent<Renderer>().material = myMaterials[textType];
            myEntrance.GetComponent<Renderer>().material = myMaterials[textType];
        }
        Destroy(thePipe);
        thePipe = tempGO;
        // Stacks one height piece per level under the pipe, starting at the original height.
        if ((myLevel > 0))
        {
            thePipeExts = new GameObject[myLevel];
            i = 0;
            while ((i < myLevel))
            {
                tempGO = (GameObject)(Instantiate(pipeHeights[meshType], thePipe.transform.position, thePipe.transform.rotation));
                tempGO.transform.parent = myParent;
                if ((meshType == 1))
                {
                    tempGO.GetComponent<Renderer>().material = myMaterials[5];
                }
                else
                {
                    tempGO.GetComponent<Renderer>().material = myMaterials[textType];
                }
                // Piece i sits 2*i above the base. With myLevel 3 the pieces are at +0, +2 and +4.
                float theHeight = (tempGO.transform.position.y + (i * 2));
                Vector3 theTempVect = tempGO.transform.position;
                theTempVect.y = theHeight;
                tempGO.transform.position = theTempVect;
                Destroy(thePipeExts[i]);
                thePipeExts[i] = tempGO;
                ++i;
            }
        }
        // Pipe and this transform are raised by 2 per level, to just above the stack. With myLevel
        // 3 both move up 6.
        float heightToAdd = (thePipe.transform.position.y + (myLevel * 2));
        Vector3 theTempVect2 = thePipe.transform.position;
        theTempVect2.y = heightToAdd;
        thePipe.transform.position = theTempVect2;
        float heightToAdd2 = (myTransform.position.y + (myLevel * 2));
        Vector3 theTempVect3 = myTransform.position;
        theTempVect3.y = heightToAdd2;
        myTransform.position = theTempVect3;
        // Saucer, turbine and extrusion source meshes follow meshType. Edges are recomputed for
        // the new source.
        entranceRenderer.sharedMesh = saucerMeshes[meshType];
        turbineRenderer.sharedMesh = turbineMeshes[meshType];
        srcMesh = meshes[meshType];
        precomputedEdges = MeshExtrusion.BuildManifoldEdges(srcMesh);
        // Two empty helper objects used as movable cursors while sampling paths.
        tempGO1 = new GameObject("one");
        tempGO2 = new GameObject("two");
    }

    public virtual void Update()
    {
        // Once play has started, the next frame gives the collider the built mesh and makes it
        // solid. isColTrigger keeps this to a single frame.
        if (GUISettingss.isPlayStarted)
        {
            if (isColTrigger)
            {
                if ((meshType != 0))
                {
                    // A mesh named "extruded" with meshType 0 has its collider fed from
                    // tubeRender.newMesh; every other case uses the filter's mesh.
                    myCollider.sharedMesh = (obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
                }
                else if ((obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh.name.Equals("extruded"))
                {
                    myCollider.sharedMesh = tubeRender.newMesh;
                }
                else
                {
                    myCollider.sharedMesh = (obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
                }
                myCollider.isTrigger = false;
                isColTrigger = false;
            }
        }
        else
        {
            // While editing, the flag is re-armed so the next switch to play repeats the collider
            // swap.
            if (!isColTrigger)
            {
                isColTrigger = true;
            }
            if ((curveType == 0))
            {
                DrawStraight();
            }
            else if ((curveType == 1))
            {
                DrawSin();
            }
            else
            {
                DrawAround();
            }

            // The name is re-read each editing frame, so its fields can be changed elsewhere and
            // picked up here.
            origName = theElementParent.name;
            namePieces = origName.Split('*');
            if (namePieces.Length >= 5)
            {
                // A curve change only updates curveType and forces a redraw. Any mesh or material
                // change in the same frame waits for the next frame because of the else.
                if (UnityBuiltins.parseInt(namePieces[4]) != curveType)
                {
                    curveType = UnityBuiltins.parseInt(namePieces[4]);
                    if (imHoleIn)
                    {
                        StartCoroutine(CallDraw());
                    }
                }
                else if (UnityBuiltins.parseInt(namePieces[5]) != meshType || textType != GUISettingss.tableIndex)
                {
                    // Runs when name field 5 or the global table index differs from what is
                    // applied. It rebuilds curve and height pieces with the new mesh type and
                    // materials.
                    textType = GUISettingss.tableIndex;
                    meshType = UnityBuiltins.parseInt(namePieces[5]);
                    // The new curve copies thePipe's pose, which already includes the level raise,
                    // so it keeps that height.
                    tempGO = (GameObject)(Instantiate(pipeCurves[meshType], thePipe.transform.position, thePipe.transform.rotation));
                    if ((meshType == 1))
                    {
                        tempGO.GetComponent<Renderer>().material = myMaterials[5];
                        obstacleTr.GetComponent<Renderer>().material = myMaterials[5];
                        myEntrance.GetComponent<Renderer>().material = myMaterials[5];
                    }
                    else
                    {
                        tempGO.GetComponent<Renderer>().material = myMaterials[textType];
                        obstacleTr.GetComponent<Renderer>().material = myMaterials[textType];
                        myEntrance.GetComponent<Renderer>().material = myMaterials[textType];
                    }
                    tempGO.transform.parent = myParent;
                    Destroy(thePipe);
                    thePipe = tempGO;
                    if ((myLevel > 0))
                    {
                        i = 0;
                        while ((i < myLevel))
                        {
                            tempGO = (GameObject)(Instantiate(pipeHeights[meshType], thePipe.transform.position, thePipe.transform.rotation));
                            if ((meshType == 1))
                            {
                                tempGO.GetComponent<Renderer>().material = myMaterials[5];
                            }
                            else
                            {
                                tempGO.GetComponent<Renderer>().material = myMaterials[textType];
                            }
                            tempGO.transform.parent = myParent;
                            // Height pieces here count down from the raised pipe. With myLevel 2
                            // and the pipe at base+4, pieces land at base+2 and base+0, as Start
                            // placed them.
                            float theHeight = (tempGO.transform.position.y - ((i + 1) * 2));
                            Vector3 theTempVect = tempGO.transform.position;
                            theTempVect.y = theHeight;
                            tempGO.transform.position = theTempVect;
                            Destroy(thePipeExts[i]);
                            thePipeExts[i] = tempGO;
                            ++i;
                        }
                    }
                    // Source mesh and edges change together, so the next extrusion uses matching
                    // data.
                    entranceRenderer.sharedMesh = saucerMeshes[meshType];
                    turbineRenderer.sharedMesh = turbineMeshes[meshType];
                    srcMesh = meshes[meshType];
                    precomputedEdges = MeshExtrusion.BuildManifoldEdges(srcMesh);
                    // Forces a rebuild so the new mesh type shows without moving the parent.
                    if (imHoleIn)
                    {
                        StartCoroutine(CallDraw());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets hasModified on five successive frames. The Draw methods clear it after each build, so
    /// the path rebuilds each of those frames even with no movement.
    /// </summary>
    public virtual IEnumerator CallDraw()
    {
        k = 0;
        while ((k < 5))
        {
            hasModified = true;
            yield return null;
            ++k;
        }
    }

    public virtual void DrawStraight()
    {
        // Zeroing the local rotation lets worldToLocal and forward follow the parent, which the
        // parents' LookAt calls below set.
        myTransform.localRotation = Quaternion.identity;
        // The path is rebuilt only while the floor is moving or a redraw is forced. Otherwise only
        // the end-of-movement branch can run.
        if ((parentControl.isMoving || hasModified))
        {
            // Points from the previous build are discarded before new ones are added.
            tubeRender.ResetAll();
            // Both parents are turned to face each other, so the two ends point along the line
            // between them.
            myParent.LookAt(otherParent);
            otherParent.LookAt(myParent);
            // One-time setup on the first rebuild frame of a movement. It shows the Ext renderer
            // and drops Ring-tagged objects of the same level.
            if (!isParentMoving)
            {
                isParentMoving = true;
                srcMesh = meshes[meshType];
                obstacleTr.GetComponent<Renderer>().enabled = true;
                precomputedEdges = MeshExtrusion.BuildManifoldEdges(srcMesh);
                rings = GameObject.FindGameObjectsWithTag("Ring");
                i = 0;
                while (i < rings.Length)
                {
                    // Ring names end in "*level", as the builds below set them, so field 1 is the
                    // level.
                    tempRingName = rings[i].name.Split('*');

                    if (UnityBuiltins.parseInt(tempRingName[1]) == myLevel)
                    {
                        Destroy(rings[i]);
                    }

                    ++i;
                }
                (contactTube.Find("Ext").GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh = meshes[meshType];
                // The contact tube's Ext gets the plain source mesh in filter and collider and is
                // hidden, so only this side's built mesh is drawn.
                contactTube.localRotation = Quaternion.identity;
                (contactTube.Find("Ext").GetComponent(typeof(MeshCollider)) as MeshCollider).sharedMesh = meshes[meshType];
                contactTube.Find("Ext").GetComponent<Renderer>().enabled = false;

            }
            // Rings from the previous build are destroyed before the path is resampled.
            rings = (GameObject[])(ringArray.ToBuiltin(typeof(GameObject)));
            i = 0;
            for (; i < rings.Length; ++i)
            {
                Destroy(rings[i]);
            }
            ringArray.Clear();
            sections.Clear();
            sections2.Clear();
            // Captured once per build. Each section is worldToLocal * TRS(world pose), the same
            // local space the tube points get from InverseTransformPoint.
            worldToLocal = (myTransform.worldToLocalMatrix);
            if ((meshType == 0))
            {
                // The first sample is at contactTube, facing its forward.
                tubeRender.AddPoint(myTransform.InverseTransformPoint(contactTube.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(contactTube.forward), Vector3.up));
            }
            else
            {
                sections.Add(worldToLocal * Matrix4x4.TRS(contactTube.position, Quaternion.LookRotation(contactTube.forward, Vector3.up), Vector3.one));
            }
            tempGO1.transform.position = contactTube.position;
            tempGO1.transform.rotation = contactTube.rotation;
            theLookUp = myTransform.position - contactTube.position;
            // One sample per whole unit of distance. At 5.7 apart there are 5 steps, so with the
            // start and end samples the path has 7.
            intMag = Mathf.FloorToInt(theLookUp.magnitude);
            i = 0;
            while ((i < intMag))
            {
                tempGO1.transform.position = (tempGO1.transform.position + tempGO1.transform.forward);
                // With mesh type 1, a ring is placed on steps 1, 4, 7 and so on. It is parented to
                // myParent so it moves with this end.
                if ((((meshType == 1) && ((i % 3) == 1))))
                {
                    tempRing = (GameObject)(Instantiate(ring, tempGO1.transform.position, tempGO1.transform.rotation));
                    tempRing.name = tempRing.name + "*" + myLevel.ToString();
                    ringArray.Add(tempRing);
                    (ringArray[(ringArray.length - 1)] as GameObject).transform.parent = myParent;
                }
                if ((meshType == 0))
                {
                    tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
                }
                else
                {
                    sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));
                }
                ++i;
            }
            if ((meshType == 0))
            {
                // The last sample sits at myTransform facing backward (-forward), so the path ends
                // pointing in the direction it travelled.
                tubeRender.AddPoint(myTransform.InverseTransformPoint(myTransform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(-myTransform.forward), Vector3.up));
                tubeRender.BuildTube((obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh);
            }
            else
            {
                // The end section is added, and the list is converted to an array for
                // MeshExtrusion.ExtrudeMesh with the source mesh and edges.
                sections.Add(worldToLocal * Matrix4x4.TRS(myTransform.position, Quaternion.LookRotation(-myTransform.forward, Vector3.up), Vector3.one));
                finalSections = (Matrix4x4[])(sections.ToBuiltin(typeof(Matrix4x4)));
                MeshExtrusion.ExtrudeMesh(srcMesh, (obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh, 
                    finalSections, 
                    precomputedEdges, 
                    invertFaces);
            }
            // Cleared so the next frame builds again only if the floor moves or CallDraw sets it.
            hasModified = false;
        }
        else if (isParentMoving)
        {
            // First frame after movement: the current curve type, mesh type and level are written
            // back into the settings name.
            isParentMoving = false;

            origName = theElementParent.name;
            namePieces = origName.Split('*');
            if (namePieces.Length >= 4)
            {
                // The first four fields are kept and fields 4 to 6 are replaced. For example,
                // "a*b*c*d*0*1*2" with curveType 2 becomes "a*b*c*d*2*1*2".
                origName = namePieces[0] + "*" + namePieces[1] + "*" + namePieces[2] + "*" + namePieces[3] + "*" + curveType.ToString() + "*" + meshType.ToString() + "*" + myLevel.ToString();
                theElementParent.name = origName;
            }
        }
    }

    public virtual void DrawSin()
    {
        // The distance is measured between the two parents, not between contactTube and
        // myTransform.
        theLookUp = (myParent.position - otherParent.position);
        theLookUpMag = theLookUp.magnitude;
        intMag = Mathf.FloorToInt(theLookUpMag);
        // Below 4 units there is no room for the S-bend, so a straight pipe is drawn instead.
        if ((theLookUpMag < 4.0F))
        {
            DrawStraight();
        }
        else if ((parentControl.isMoving || hasModified))
        {
            tubeRender.ResetAll();
            if (!isParentMoving)
            {
                isParentMoving = true;
                srcMesh = meshes[meshType];
                obstacleTr.GetComponent<Renderer>().enabled = true;
                precomputedEdges = MeshExtrusion.BuildManifoldEdges(srcMesh);
                rings = GameObject.FindGameObjectsWithTag("Ring");
                i = 0;
                while (i < rings.Length)
                {

                    tempRingName = rings[i].name.Split('*');

                    if (UnityBuiltins.parseInt(tempRingName[1]) == myLevel)
                    {
                        Destroy(rings[i]);
                    }

                    ++i;
                }
                (contactTube.Find("Ext").GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh = meshes[meshType];
                contactTube.localRotation = Quaternion.identity;
                (contactTube.Find("Ext").GetComponent(typeof(MeshCollider)) as MeshCollider).sharedMesh = meshes[meshType];
                contactTube.Find("Ext").GetComponent<Renderer>().enabled = false;
            }
            rings = ((GameObject[]) (ringArray.ToBuiltin(typeof(GameObject))));
            i = 0;
            for (; i < rings.Length; ++i)
            {
                Destroy(rings[i]);
            }
            ringArray.Clear();

            sections.Clear();
            sections2.Clear();
            // The other end is turned 90 degrees right of the line between ends. This end is
            // turned 90 degrees right when at least 8 units apart, and 90 degrees left when
            // closer.
            otherParent.LookAt(myParent);

            float theTempVal = (otherParent.eulerAngles.y + 90.0F);
            Vector3 theTempVect = otherParent.eulerAngles;
            theTempVect.y = theTempVal;
            otherParent.eulerAngles = theTempVect;

            myParent.LookAt(otherParent);

            float theTempVal2 = (myParent.eulerAngles.y + ((theLookUpMag < 8.0F ? -90.0F : 90.0F)));
            Vector3 theTempVect2 = myParent.eulerAngles;
            theTempVect2.y = theTempVal2;
            myParent.eulerAngles = theTempVect2;
            worldToLocal = (myTransform.worldToLocalMatrix);
            if ((meshType == 0))
            {
                tubeRender.AddPoint(myTransform.InverseTransformPoint(contactTube.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(contactTube.forward), Vector3.up));
            }
            else
            {
                sections.Add(worldToLocal * Matrix4x4.TRS(contactTube.position, Quaternion.LookRotation(contactTube.forward, Vector3.up), Vector3.one));
            }
            tempGO1.transform.position = contactTube.position;
            tempGO1.transform.rotation = contactTube.rotation;
            remainingZ = 0;

            // Short spans use 7 steps at length 0.25*distance; longer ones use 17 steps at
            // 0.125*distance. At distance 10 each curved step is theMagnitude*1.25.
            j = (theLookUpMag < 8.0F ? 7 : 17);

            multiplier = (theLookUpMag < 8.0F ? theLookUpMag * 0.25F : theLookUpMag * 0.125F);
            i = 0;
            while ((i < j))
            {
                // Steps 8 and 9 are straight 2-unit moves between the two bends. They only occur
                // when j is 17.
                if ((i == 8 || i == 9))
                {
                    tempGO1.transform.position = (tempGO1.transform.position + tempGO1.transform.forward * 2);
                }
                else
                {
                    if ((i < 8))
                    {
                        // Integer division puts steps 0 to 7 in bend 0 and steps 10 to 16 in bend
                        // 1, so the two bends turn in opposite directions.
                        bendIndex = (i / 8);
                    }
                    else
                    {
                        bendIndex = ((i - 2) / 8);
                    }
                    if ((((meshType == 1) && ((i % 3) == 1))))
                    {
                        tempRing = (GameObject)(Instantiate(ring, tempGO1.transform.position, tempGO1.transform.rotation));
                        tempRing.name = tempRing.name + "*" + myLevel.ToString();
                        ringArray.Add(tempRing);
                        (ringArray[(ringArray.length - 1)] as GameObject).transform.parent = myParent;
                    }
                    // Each curved step turns half of 22.5 degrees, moves, then turns the other
                    // half. Bend 0 turns -22.5 per step and bend 1 turns +22.5.
                    float theTempVal3 = (tempGO1.transform.eulerAngles.y + (11.25F * (((bendIndex % 2) != 0) ? 1 : -1)));
                    Vector3 theTempVect3 = tempGO1.transform.eulerAngles;
                    theTempVect3.y = theTempVal3;
                    tempGO1.transform.eulerAngles = theTempVect3;
                    tempGO1.transform.position = (tempGO1.transform.position + tempGO1.transform.forward * theMagnitude * multiplier);
                    float theTempVal4 = (tempGO1.transform.eulerAngles.y + (11.25F * (((bendIndex % 2) != 0) ? 1 : -1)));
                    Vector3 theTempVect4 = tempGO1.transform.eulerAngles;
                    theTempVect4.y = theTempVal4;
                    tempGO1.transform.eulerAngles = theTempVect4;
                }
                // A sample is added after every step, straight or curved. The start, j steps and
                // the end give j+2 samples.
                if ((meshType == 0))
                {
                    tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
                }
                else
                {
                    sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));
                }
                ++i;
            }
            // The path closes at myTransform facing backward and is built the same way as in
            // DrawStraight.
            if ((meshType == 0))
            {
                tubeRender.AddPoint(myTransform.InverseTransformPoint(myTransform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(-myTransform.forward), Vector3.up));
                tubeRender.BuildTube((obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh);
            }
            else
            {
                sections.Add(worldToLocal * Matrix4x4.TRS(myTransform.position, Quaternion.LookRotation(-myTransform.forward, Vector3.up), Vector3.one));
                finalSections = (Matrix4x4[])(sections.ToBuiltin(typeof(Matrix4x4)));
                MeshExtrusion.ExtrudeMesh(srcMesh, (obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh, 
                    finalSections, 
                    precomputedEdges, 
                    invertFaces);
            }
            hasModified = false;
        }
        else if (isParentMoving)
        {
            isParentMoving = false;
            origName = theElementParent.name;
            namePieces = origName.Split('*');
            if (namePieces.Length >= 4)
            {

                origName = namePieces[0] + "*" + namePieces[1] + "*" + namePieces[2] + "*" + namePieces[3] + "*" + curveType.ToString() + "*" + meshType.ToString() + "*" + myLevel.ToString();
                theElementParent.name = origName;
            }
        }
    }

    public virtual void DrawAround()
    {
        // When both ends are at or past z 12, the pipe is drawn straight.
        if ((otherParent.position.z >= 12.0F && myParent.position.z >= 12.0F))
        {
            DrawStraight();
            return;
        }
        myTransform.localRotation = Quaternion.identity;
        if ((parentControl.isMoving || hasModified))
        {
            tubeRender.ResetAll();
            // Both cursors are reset each build. tempGO1 works forward from contactTube and
            // tempGO2 works backward from myTransform.
            tempGO1.transform.position = Vector3.zero;
            tempGO2.transform.position = Vector3.zero;
            tempGO1.transform.rotation = Quaternion.identity;
            tempGO2.transform.rotation = Quaternion.identity;
            sections.Clear();
            sections2.Clear();
            rings = ((GameObject[]) (ringArray.ToBuiltin(typeof(GameObject))));
            i = 0;
            for (; i < rings.Length; ++i)
            {
                Destroy(rings[i]);
            }
            ringArray.Clear();
            if (!isParentMoving)
            {
                isParentMoving = true;
                srcMesh = meshes[meshType];
                obstacleTr.GetComponent<Renderer>().enabled = true;
                precomputedEdges = MeshExtrusion.BuildManifoldEdges(srcMesh);

                rings = GameObject.FindGameObjectsWithTag("Ring");
                i = 0;
                while (i < rings.Length)
                {

                    tempRingName = rings[i].name.Split('*');

                    if (UnityBuiltins.parseInt(tempRingName[1]) == myLevel)
                    {
                        Destroy(rings[i]);
                    }

                    ++i;
                }
                (contactTube.Find("Ext").GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh = meshes[meshType];
                contactTube.localRotation = Quaternion.identity;
                (contactTube.Find("Ext").GetComponent(typeof(MeshCollider)) as MeshCollider).sharedMesh = meshes[meshType];
                contactTube.Find("Ext").GetComponent<Renderer>().enabled = false;
            }
            // sign mirrors the whole route depending on which end has the lower x.
            if ((myParent.position.x < otherParent.position.x))
            {
                sign = 1.0F;
            }
            else if ((myParent.position.x > otherParent.position.x))
            {
                sign = -1.0F;
            }

            // The other end is at or past z 12. If both ends are on the same side of x 0, a
            // straight pipe is drawn instead.
            if ((otherParent.position.z >= 12.0F))
            {

                if (otherParent.position.x < 0 && myParent.position.x < 0 ||
                         otherParent.position.x > 0 && myParent.position.x > 0)
                {
                    DrawStraight();
                    return;
                }

                // The horizontal offset from the centre (0, y, 12) is pushed out to radius 11. The
                // straight run is that gap minus 4. For an end at radius 5 the gap is 6 and the
                // run is 2.
                theLookUp = (otherParent.position - new Vector3(0, otherParent.position.y, 12.0F));
                limitVect = ((theLookUp.normalized * 11.0F) - theLookUp);
                theLookUpMag = (limitVect.magnitude - 4.0F);
                intMag = Mathf.FloorToInt(theLookUpMag);
                // The aim point is moved to radius 20 along the same direction from the centre.
                theLookUp = (new Vector3(0, otherParent.position.y, 12.0F) + (theLookUp.normalized * 20.0F));

                // The arc gets 24 steps per 180 degrees, counted from the aim point's angle, minus
                // one. At aim (-20, y, 12) with sign 1, atan2 is about 149 degrees, so
                // floor(4.13)-1 gives 3.
                arcSteps =
                    (int)
                        (Mathf.FloorToInt((((180 - (Mathf.Atan2(theLookUp.z, (theLookUp.x * sign)) * Mathf.Rad2Deg))/180) * 24)) -
                         1.0F);
            }
            else
            {
                // Otherwise the end aims 9 units along x in the sign direction. The run is its x
                // gap to x 11*sign minus 4. A full 24-step, 180-degree arc follows.
                theLookUp = (otherParent.position + (Vector3.right * (9.0f * sign)));
                limitVect = (new Vector3((11.0F * sign) - otherParent.position.x, 0, 0));
                theLookUpMag = (limitVect.magnitude - 4.0F);
                intMag = Mathf.FloorToInt(theLookUpMag);
                arcSteps = 24;
            }
            // The other end faces the aim point. If its gap is under 4 it is also pre-turned by
            // theAngle.
            tempGO1.transform.position = theLookUp;
            otherParent.LookAt(tempGO1.transform);
            theAngle = 0;
            if ((limitVect.magnitude < 4.0F))
            {
                // theAngle grows as the gap shrinks below 4. A gap of 3 gives 90*(1-exp(-0.6931)),
                // about 45 degrees. It is capped at 90.
                theAngle = (90.0F * (1 - Mathf.Exp(-0.6931F*(4.0F - limitVect.magnitude))));
                if ((theAngle > 90.0F))
                {
                    theAngle = 90.0F;
                }
                float theTempVal = (otherParent.eulerAngles.y - (theAngle * sign));
                Vector3 theTempVect = otherParent.eulerAngles;
                theTempVect.y = theTempVal;
                otherParent.eulerAngles = theTempVect;
            }
            // Sampling starts at contactTube after the parent turn has moved it into place.
            tempGO1.transform.position = contactTube.position;
            tempGO1.transform.rotation = contactTube.rotation;

            worldToLocal = (myTransform.worldToLocalMatrix);
            if ((meshType == 0))
            {
                tubeRender.AddPoint(myTransform.InverseTransformPoint(contactTube.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(contactTube.forward), Vector3.up));
            }
            else
            {
                sections.Add(worldToLocal * Matrix4x4.TRS(contactTube.position, Quaternion.LookRotation(contactTube.forward, Vector3.up), Vector3.one));
            }
            // Whole-unit straight steps, then one fractional step, cover exactly theLookUpMag. A
            // negative run gives no whole steps and a backward fractional step.
            i = 0;
            while ((i < intMag))
            {
                tempGO1.transform.position = (tempGO1.transform.position + tempGO1.transform.forward);
                if ((((meshType == 1) && ((i % 3) == 1))))
                {
                    tempRing = (GameObject)(Instantiate(ring, tempGO1.transform.position, tempGO1.transform.rotation));
                    tempRing.name = tempRing.name + "*" + myLevel.ToString();
                    ringArray.Add(tempRing);
                    (ringArray[(ringArray.length - 1)] as GameObject).transform.parent = myParent;
                }
                if ((meshType == 0))
                {
                    tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
                }
                else
                {
                    sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));
                }
                ++i;
            }
            tempGO1.transform.position = ((tempGO1.transform.position + (tempGO1.transform.forward * (theLookUpMag - intMag))));
            if ((meshType == 0))
            {
                tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
            }
            else
            {
                sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));
            }
            // The remaining 90 - theAngle degrees are turned in 22.5-degree segments while more
            // than 22.5 remains. The last part, at most 22.5 degrees, is turned below.
            theAngle2 = (90.0F - theAngle);
            while ((theAngle2 - 22.5F > 0))
            {
                float theRotY = (tempGO1.transform.eulerAngles.y - (11.25F * sign));
                Vector3 theTempVect2 = tempGO1.transform.eulerAngles;
                theTempVect2.y = theRotY;
                tempGO1.transform.eulerAngles = theTempVect2;
                tempGO1.transform.position = (tempGO1.transform.position + tempGO1.transform.forward * theMagnitude);

                float theRotY2 = (tempGO1.transform.eulerAngles.y - (11.25F * sign));
                Vector3 theTempVect3 = tempGO1.transform.eulerAngles;
                theTempVect3.y = theRotY2;
                tempGO1.transform.eulerAngles = theTempVect3;

                if ((((meshType == 1) && ((i % 3) == 1))))
                {
                    tempRing = (GameObject)(Instantiate(ring, tempGO1.transform.position, tempGO1.transform.rotation));
                    tempRing.name = tempRing.name + "*" + myLevel.ToString();
                    ringArray.Add(tempRing);
                    (ringArray[(ringArray.length - 1)] as GameObject).transform.parent = myParent;
                }
                if ((meshType == 0))
                {
                    tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
                }
                else
                {
                    sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));
                }
                theAngle2 -= 22.5F;
            }
            // The leftover angle is split in half around one step. With theAngle 45, one full
            // segment runs and then a 22.5-degree final segment.
            float theRotY3 = (tempGO1.transform.eulerAngles.y - ((theAngle2 * 0.5F) * sign));
            Vector3 theTempVect4 = tempGO1.transform.eulerAngles;
            theTempVect4.y = theRotY3;
            tempGO1.transform.eulerAngles = theTempVect4;
            tempGO1.transform.position = (tempGO1.transform.position + tempGO1.transform.forward * theMagnitude);
            float theRotY4 = ((tempGO1.transform.eulerAngles.y - ((theAngle2 * 0.5F) * sign)));
            Vector3 theTempVect5 = tempGO1.transform.eulerAngles;
            theTempVect5.y = theRotY4;
            tempGO1.transform.eulerAngles = theTempVect5;
            if ((meshType == 0))
            {
                tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
            }
            else
            {
                sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));
            }
            // Straight 2-unit steps continue while more than 2 units of z remain before 12.
            // Starting at z 5 that is three steps, ending near z 11.
            remainingZ = (12.0F - tempGO1.transform.position.z);
            i = 0;
            while ((remainingZ - 2 > 0))
            {
                tempGO1.transform.position = tempGO1.transform.position + tempGO1.transform.forward * 2;
                if ((((meshType == 1) && ((i % 3) == 1))))
                {
                    tempRing = (GameObject)(Instantiate(ring, tempGO1.transform.position, tempGO1.transform.rotation));
                    tempRing.name = tempRing.name + "*" + myLevel.ToString();
                    ringArray.Add(tempRing);
                    (ringArray[(ringArray.length - 1)] as GameObject).transform.parent = myParent;
                }

                if ((meshType == 0))
                {
                    tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
                }
                else
                {
                    sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));
                }
                remainingZ -= 2;
                ++i;
            }

            // The same leg is built for this end with sign reversed. A same-side case again
            // switches to a straight pipe.
            if ((myParent.position.z >= 12.0F))
            {
                if (otherParent.position.x < 0 && myParent.position.x < 0 ||
                         otherParent.position.x > 0 && myParent.position.x > 0)
                {
                    DrawStraight();
                    return;
                }
                theLookUp = (myParent.position - new Vector3(0, myParent.position.y, 12.0F));
                limitVect = ((theLookUp.normalized * 11.0F) - theLookUp);
                theLookUpMag = (limitVect.magnitude - 4.0F);
                intMag = Mathf.FloorToInt(theLookUpMag);
                theLookUp = (new Vector3(0, myParent.position.y, 12.0F) + (theLookUp.normalized * 20.0F));
                // Same step count as on the other side, with x mirrored by -sign.
                arcSteps = (Mathf.FloorToInt((((180 - (Mathf.Atan2(theLookUp.z, (theLookUp.x * -sign)) * Mathf.Rad2Deg))/180) * 24))-1);
            }
            else
            {
                // This branch leaves arcSteps unchanged, so the arc below then uses the step
                // count computed on the otherParent side.
                theLookUp = myParent.position + (Vector3.right * (9.0f * -sign));
                limitVect = (new Vector3(11.0F * -sign - myParent.position.x, 0, 0));
                theLookUpMag = (limitVect.magnitude - 4.0F);
                intMag = Mathf.FloorToInt(theLookUpMag);
            }

            // This end faces its aim point and is pre-turned by theAngle in the opposite direction
            // when its gap is under 4.
            tempGO2.transform.position = theLookUp;
            myParent.LookAt(tempGO2.transform);
            theAngle = 0;
            if ((limitVect.magnitude < 4))
            {
                theAngle = (90.0F * (1 - Mathf.Exp(-0.6931F*(4.0F - limitVect.magnitude))));
                if ((theAngle > 90.0F))
                {
                    theAngle = 90.0F;
                }
                float theTempVal2 = (myParent.eulerAngles.y + (theAngle * sign));
                Vector3 theTempVect6 = myParent.eulerAngles;
                theTempVect6.y = theTempVal2;
                myParent.eulerAngles = theTempVect6;
            }
            // tempGO2 starts at myTransform and walks outward along its forward.
            tempGO2.transform.position = myTransform.position;
            tempGO2.transform.rotation = myTransform.rotation;

            if ((meshType == 0))
            {
                // The second leg goes to AddPoint2 and sections2.Unshift with reversed directions,
                // so its samples read toward myTransform, matching the first leg.
                tubeRender.AddPoint2(myTransform.InverseTransformPoint(myTransform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(-myTransform.forward), Vector3.up));
            }
            else
            {
                sections2.Unshift(worldToLocal * Matrix4x4.TRS(myTransform.position, Quaternion.LookRotation(-myTransform.forward, Vector3.up), Vector3.one));
            }
            i = 0;
            while ((i < intMag))
            {
                tempGO2.transform.position = (tempGO2.transform.position + tempGO2.transform.forward);
                if ((((meshType == 1) && ((i % 3) == 1))))
                {
                    tempRing = (GameObject)(Instantiate(ring, tempGO2.transform.position, tempGO2.transform.rotation));
                    tempRing.name = tempRing.name + "*" + myLevel.ToString();
                    ringArray.Add(tempRing);
                    (ringArray[(ringArray.length - 1)] as GameObject).transform.parent = myParent;
                }
                if ((meshType == 0))
                {
                    tubeRender.AddPoint2(myTransform.InverseTransformPoint(tempGO2.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(-tempGO2.transform.forward), Vector3.up));
                }
                else
                {
                    sections2.Unshift(worldToLocal * Matrix4x4.TRS(tempGO2.transform.position, Quaternion.LookRotation(-tempGO2.transform.forward, Vector3.up), Vector3.one));
                }
                ++i;
            }
            tempGO2.transform.position = ((tempGO2.transform.position + (tempGO2.transform.forward * (theLookUpMag - intMag))));
            if ((meshType == 0))
            {
                tubeRender.AddPoint2(myTransform.InverseTransformPoint(tempGO2.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(-tempGO2.transform.forward), Vector3.up));
            }
            else
            {
                sections2.Unshift(worldToLocal * Matrix4x4.TRS(tempGO2.transform.position, Quaternion.LookRotation(-tempGO2.transform.forward, Vector3.up), Vector3.one));
            }
            // The turn mirrors the first leg, using +sign where that leg used -sign.
            theAngle2 = (90.0F - theAngle);
            while ((theAngle2 - 22.5F > 0))
            {
                float theRotY5 = (tempGO2.transform.eulerAngles.y + (11.25F * sign));
                Vector3 theTempVect7 = tempGO2.transform.eulerAngles;
                theTempVect7.y = theRotY5;
                tempGO2.transform.eulerAngles = theTempVect7;
                tempGO2.transform.position = (tempGO2.transform.position + tempGO2.transform.forward * theMagnitude);
                float theRotY6 = (tempGO2.transform.eulerAngles.y + (11.25F * sign));
                Vector3 theTempVect8 = tempGO2.transform.eulerAngles;
                theTempVect8.y = theRotY6;
                tempGO2.transform.eulerAngles = theTempVect8;
                if ((((meshType == 1) && ((i % 3) == 1))))
                {
                    tempRing = (GameObject)(Instantiate(ring, tempGO2.transform.position, tempGO2.transform.rotation));
                    tempRing.name = tempRing.name + "*" + myLevel.ToString();
                    ringArray.Add(tempRing);
                    (ringArray[(ringArray.length - 1)] as GameObject).transform.parent = myParent;
                }
                if ((meshType == 0))
                {
                    tubeRender.AddPoint2(myTransform.InverseTransformPoint(tempGO2.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(-tempGO2.transform.forward), Vector3.up));
                }
                else
                {
                    sections2.Unshift(worldToLocal * Matrix4x4.TRS(tempGO2.transform.position, Quaternion.LookRotation(-tempGO2.transform.forward, Vector3.up), Vector3.one));
                }
                theAngle2 -= 22.5F;
            }
            float theRotY7 = (tempGO2.transform.eulerAngles.y + ((theAngle2 * 0.5F) * sign));
            Vector3 theTempVect9 = tempGO2.transform.eulerAngles;
            theTempVect9.y = theRotY7;
            tempGO2.transform.eulerAngles = theTempVect9;
            tempGO2.transform.position = (tempGO2.transform.position + tempGO2.transform.forward * theMagnitude);
            float theRotY8 = (tempGO2.transform.eulerAngles.y + ((theAngle2 * 0.5F) * sign));
            Vector3 theTempVect10 = tempGO2.transform.eulerAngles;
            theTempVect10.y = theRotY8;
            tempGO2.transform.eulerAngles = theTempVect10;

            if ((meshType == 0))
            {
                tubeRender.AddPoint2(myTransform.InverseTransformPoint(tempGO2.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(-tempGO2.transform.forward), Vector3.up));
            }
            else
            {
                sections2.Unshift(worldToLocal * Matrix4x4.TRS(tempGO2.transform.position, Quaternion.LookRotation(-tempGO2.transform.forward, Vector3.up), Vector3.one));
            }
            // tempGO1 orbits the centre (0, contactTube y, 12) in 7.5-degree steps, so 24 steps
            // sweep 180 degrees.
            i = 0;
            while ((i < arcSteps))
            {
                tempGO1.transform.RotateAround(new Vector3(0, contactTube.position.y, 12.0F), Vector3.up, (7.5f * -sign));
                if ((((meshType == 1) && ((i % 3) == 1))))
                {
                    tempRing = (GameObject)(Instantiate(ring, tempGO1.transform.position, tempGO1.transform.rotation));
                    tempRing.name = tempRing.name + "*" + myLevel.ToString();
                    ringArray.Add(tempRing);
                    (ringArray[(ringArray.length - 1)] as GameObject).transform.parent = myParent;
                }
                if ((meshType == 0))
                {
                    tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
                }
                else
                {
                    sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));
                }
                ++i;
            }
            // A straight bridge joins the end of the arc to the last point of the second leg. It
            // uses one step fewer than the whole-unit distance, leaving room before that point.
            theLookUp = (tempGO2.transform.position - tempGO1.transform.position);
            tempGO1.transform.LookAt(tempGO2.transform);
            theLookUpMag = theLookUp.magnitude;
            intMag = Mathf.FloorToInt(theLookUpMag);
            i = 0;
            while ((i < intMag - 1))
            {
                tempGO1.transform.position = (tempGO1.transform.position + tempGO1.transform.forward);
                if ((((meshType == 1) && ((i % 3) == 1))))
                {
                    tempRing = (GameObject)(Instantiate(ring, tempGO1.transform.position, tempGO1.transform.rotation));
                    tempRing.name = tempRing.name + "*" + myLevel.ToString();
                    ringArray.Add(tempRing);
                    (ringArray[(ringArray.length - 1)] as GameObject).transform.parent = myParent;
                }
                if ((meshType == 0))
                {
                    tubeRender.AddPoint(myTransform.InverseTransformPoint(tempGO1.transform.position), Quaternion.LookRotation(myTransform.InverseTransformDirection(tempGO1.transform.forward), Vector3.up));
                }
                else
                {
                    sections.Add(worldToLocal * Matrix4x4.TRS(tempGO1.transform.position, Quaternion.LookRotation(tempGO1.transform.forward, Vector3.up), Vector3.one));
                }
                ++i;
            }
            // For meshType 0, BuildTube is called after both point lists are filled. Otherwise the
            // two section lists are joined in path order and extruded.
            if ((meshType == 0))
            {
                tubeRender.BuildTube((obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh);
            }
            else
            {
                sections = sections.Concat(sections2);
                finalSections = (Matrix4x4[])(sections.ToBuiltin(typeof(Matrix4x4)));
                MeshExtrusion.ExtrudeMesh(srcMesh, (obstacleTr.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh, 
                    finalSections, 
                    precomputedEdges, 
                    invertFaces);
            }
            hasModified = false;
        }
        else if (isParentMoving)
        {

            // As in the other Draw methods, the settings name is rewritten once when movement
            // stops.
            isParentMoving = false;
            origName = theElementParent.name;
            namePieces = origName.Split('*');
            if (namePieces.Length >= 4)
            {

                origName = namePieces[0] + "*" + namePieces[1] + "*" + namePieces[2] + "*" + namePieces[3] + "*" + curveType.ToString() + "*" + meshType.ToString() + "*" + myLevel.ToString();
                theElementParent.name = origName;
            }
        }
    }

    /// <summary>
    /// The helper cursors are removed, and the levelsFilled slot for this pipe's level is cleared.
    /// With level 2, slot 1 is cleared; with level 0, none is.
    /// </summary>
    public virtual void OnDestroy()
    {
        Destroy(tempGO1);
        Destroy(tempGO2);
        i = 0;
        for (; i < GUISettingss.levelsFilled.Length; ++i)
        {
            if ((i + 1 == myLevel))
            {
                GUISettingss.levelsFilled[i] = false;
                break;
            }
        }
    }

    public virtual void Main()
    {
    }
}
