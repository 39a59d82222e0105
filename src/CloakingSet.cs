/*
 * Switches an object between its normal and cloaked look. Each listed renderer swaps between its
 * two materials, the effects root hides while cloaked, and the main root is forced visible.
 * setActive instead shows or hides the renderers and both roots together.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloakingSet : MonoBehaviour
{
    [System.Serializable]
    public class CloakingNode
    {
        [SerializeField]
        public Renderer render;
        [SerializeField]
        public Material normalMat;
        [SerializeField]
        public Material cloakingMat;
    }

    public List<CloakingNode> renders = new List<CloakingNode>();
    public GameObject fxRoot;
    public GameObject mainRoot;


    public void setCloakingState(bool isCloaking)
    {
        for (int i = renders.Count - 1; i > -1; --i)
        {
            renders[i].render.material = isCloaking ? renders[i].cloakingMat : renders[i].normalMat;
        }
        if (null != fxRoot)
            fxRoot.SetActive(!isCloaking);
        // Only turns mainRoot on and never off, so cloaking never hides the base object.
        if (null != mainRoot && mainRoot.activeSelf == false)
            mainRoot.SetActive(true);
    }

    public void setActive(bool active)
    {
        for (int i = renders.Count - 1; i > -1; --i)
            renders[i].render.gameObject.SetActive(active);
        if (null != mainRoot)
            mainRoot.SetActive(active);
        if (null != fxRoot)
            fxRoot.SetActive(active);
    }
}
