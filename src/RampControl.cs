/*
 * Keeps the renderer's two materials matched to the selected table. Slot 0 comes from
 * mainMaterials and slot 1 from transMaterials, both indexed by GUISettingss.tableIndex. Start
 * applies them once, and Update reapplies them when the index differs from the last one used.
 */
using System;
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Elements/Specific/RampControl")]
public class RampControl : MonoBehaviour
{
	public Material[] mainMaterials;

	public Material[] transMaterials;

	private int myIndex;

	private Material[] myMaterials;

	private Renderer myRenderer;

	private bool isReady;

	public RampControl()
	{
		isReady  = true;
	}

	public virtual void Start()
	{
		myRenderer = GetComponent( typeof(Renderer) ) as Renderer;
		myIndex  = GUISettingss.tableIndex;
		ChangeText();
	}

	public virtual void Update()
	{
		// isReady blocks repeat calls until ChangeText has run. If ChangeText throws, the old
		// materials stay until the next change of index.
		if (myIndex != GUISettingss.tableIndex && isReady)
		{
			isReady  = false;
			ChangeText();
		}
	}

	public virtual void ChangeText()
	{
        try
        {
            myIndex  = GUISettingss.tableIndex;
            myMaterials  = new Material[ 2 ];
            myMaterials[ 0 ]  = mainMaterials[ myIndex ];
            myMaterials[ 1 ]  = transMaterials[ myIndex ];
            ( GetComponent( typeof(Renderer) ) as Renderer ).materials  = myMaterials;
            isReady  = true;
        }
        catch (Exception)
        {
            isReady  = true;
        }
	}

}
