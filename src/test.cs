/*
 * Inspector toggles act and act1 each fire once and reset to false. act fades obj out and act1
 * fades it in, and both activate obj1 at twistTrans's position; unassigned targets are skipped.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Lockstep;

public class test : MonoBehaviour {

    public Vector2d testVt1 { get; set; } 
    private Vector2d testVt;

    // Use this for initialization
    void Start () {
		
	}

    public bool act;
    public bool act1;
    public ScreenTwist obj;
    public ScreenTargetTwist obj1;
    public RectTransform testRectTrans;
    public Transform twistTrans;

    // Update is called once per frame
    void Update () {
        if (act)
        {
            act = false;

           
            if (obj) obj.fadeOut();
            if (obj1) obj1.onActive(twistTrans.position);
        }

        if (act1)
        {
            act1 = false;

            if (obj) obj.fadeIn();
            if (obj1) obj1.onActive(twistTrans.position);
        }
    }
}
