/*
 * Banner that, once the tutorial is complete, opens the article whose id was passed to Set when
 * the sprite is clicked.
 */
using UnityEngine;

public class UIMissionBanner : MonoBehaviour
{
    public UISprite sprBanner;

    int id;

    // Use this for initialization
    void Start()
    {
        sprBanner.SetEventOnClick(EventClick);
    }

    public void Set(int articleId)
    {
        id = articleId;
    }

    void EventClick(GameObject go)
    {
        if(MonoSingleton<TutorialDataProcess>.Instance.NEXT_TutorialPhase != TutorialDataProcess.Phase.complete)
        {
            return;
        }
        UnityEngine.Debug.Log(id);
        // id stays 0 until Set is called, so clicks before then do nothing.
        if (id > 0)
        {
            GLink.sharedInstance().executeArticle(id);
        }
    }
}
