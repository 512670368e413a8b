// Stand-in for the GLink (Naver Cafe) community SDK: no community page opens here; it keeps the last article asked for and whether home or the widget were opened.
public class GLink
{
    /// <summary>
    /// The app's help articles named in code. Their article numbers are set in the community,
    /// not in the code, so these are names only.
    /// </summary>
    public enum BRIDGE_LINK_ARTICLE
    {
        ALCHEMY_DARK_MATTER,
        ALCHEMY_LEVEL_FUND,
        ALCHEMY_SUPER_FUND
    }

    private static GLink instance;

    public int lastArticleId { get; private set; }
    public bool homeOpened { get; private set; }
    public bool widgetStarted { get; private set; }
    public bool showWidgetWhenUnloadSDK { get; private set; }

    public static GLink sharedInstance()
    {
        if (instance == null)
        {
            instance = new GLink();
        }
        return instance;
    }

    public void executeArticle(int articleId)
    {
        lastArticleId = articleId;
    }

    public void executeHome()
    {
        homeOpened = true;
    }

    public void startWidget()
    {
        widgetStarted = true;
    }

    public void setShowWidgetWhenUnloadSDK(bool show)
    {
        showWidgetWhenUnloadSDK = show;
    }
}
