/*
 * Highlights the object on mouse hover: Update fades its first material toward white while illum
 * is set, or back to the color saved in Start otherwise, and each hover also spins it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LetterAnimation : MonoBehaviour
{
	
	Color origcolor;
	MeshRenderer myMR;
	
	bool illum = false;
	
	public virtual void Start ()
	{
		myMR = (MeshRenderer)gameObject.GetComponent(typeof(MeshRenderer));
		origcolor=myMR.materials[0].color;
    }
	
	public virtual void Update()
	{
        if (illum)
        {
            myMR.materials[0].color = Color.Lerp(myMR.materials[0].color, Color.white, Time.deltaTime * 5);
        }
        else
        {
            if (myMR.materials[0].color != origcolor)
            {
                myMR.materials[0].color = Color.Lerp(myMR.materials[0].color, origcolor, Time.deltaTime * 5);
            }

        }
	}
	
	public virtual void OnMouseEnter()
	{
		illum=true;
		// Each entry starts another coroutine, so overlapping ones add their rotations together.
		StartCoroutine(Animate());
	}
	
	public virtual void OnMouseExit()
	{
		illum=false;
	}
	public virtual IEnumerator Animate()
	{
		int i=0;
		// 180 steps of 2 degrees make one full turn, which lasts at least 1.8 seconds.
		while(i < 180)
		{
			this.transform.Rotate(Vector3.up*2, Space.Self);
			yield return new WaitForSeconds(.01f);
			i++;
		}
		
	}

	public virtual void Main()
	{
	}
}
