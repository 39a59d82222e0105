/*
 * A loading bar kept as a single instance that starts hidden. reset shows it and sets a starting
 * target, and the static update methods raise that target. Update advances the fill toward the
 * target and hides the bar once the fill reaches 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadProgressBar : MonoBehaviour {
    public Text tips;
    public Image barImage;
    public ImageTwist imageTwist;
    public float barSpeed;

    private float _curProgress;
    public static LoadProgressBar instance { get; private set; }

    private bool sceneAndRes;

    private void Awake()
    {
        if (null != instance)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        gameObject.SetActive(false);
    }

    public void reset(bool pSceneAndRes = false, string pTips = null)
    {
        sceneAndRes = pSceneAndRes;
        gameObject.SetActive(true);
        barImage.fillAmount = 0;
        // A target of 0.2 makes the bar start moving at once, before any progress is reported.
        _curProgress = 0.2f;

        if (string.IsNullOrEmpty(pTips))
        {
            if (tips.gameObject.activeSelf)
            {
                tips.gameObject.SetActive(false);
            }
        }
        else
        {
            if (!tips.gameObject.activeSelf)
            {
                tips.gameObject.SetActive(true);
            }
            tips.text = pTips;
        }
        imageTwist.reset();
    }

    public static void updateProgress(float pVal, LoadingType pType = LoadingType.Null)
    {
        if (null == instance)
        {
            return;
        }
        instance.sUpdateProgress(pVal, pType);
    }

    /// <summary>
    /// Same as updateProgress, but the type arrives as an int and is cast to LoadingType.
    /// </summary>
    public static void updateProgressInLua(float pVal, int pType)
    {
        if (null == instance)
        {
            return;
        }
        instance.sUpdateProgress(pVal, (LoadingType)pType);
    }

    private void sUpdateProgress(float pVal, LoadingType pType = LoadingType.Null)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        float result;
        if (sceneAndRes)
        {
            // In combined mode, scene progress fills the first half and any other type fills the
            // second: scene 0.6 gives 0.3, and other 0.6 gives 0.8.
            if(pType == LoadingType.Scence)
            {
                result = pVal * 0.5f;
            }
            else
            {
                result = 0.5f + pVal * 0.5f;
            }
        }
        else
        {
            result = pVal;
        }
        // The target only rises, so a lower report, such as scene progress arriving after resource
        // progress, is ignored.
        if (_curProgress > result)
            return;
        _curProgress = result;
    }

    void Update()
    {
        if (barImage.fillAmount < _curProgress)
        {
            // Above 0.8 the bar moves five times faster; for example, barSpeed 0.5 gives 2.5 fill
            // per second.
            barImage.fillAmount += (_curProgress>0.8f) ? 5*barSpeed*Time.deltaTime : barSpeed * Time.deltaTime;
            if (barImage.fillAmount >= 1)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
