/*
 * One row of a ranking reward table: a rank or rank range and up to two reward items. Set toggles
 * decoration objects from the row flags, picks one text color for all labels, returns any icons
 * held from earlier use, and takes a fresh pooled icon for each reward with a positive item id.
 * OnReleaseUIResources returns those icons when the row is released.
 */
using UnityEngine;

public class UIScr_RankingReward : UIRecycleScrollItem
{
    public GameObject           goBG = null;
    public GameObject           goRankRoot = null;
	public GameObject			goPlayerIcon = null;
    public GameObject           goComplete = null;

    public      GameObject      goReward1 = null;
    public      GameObject      goReward2 = null;

	public		UILabel			labelRank = null;

    public      Transform       tsmItem1 = null;
    private     GameObject      goRewardIcon1 = null;
    private     RewardIcon      rewardIcon1 = null;

    public      Transform       tsmItem2 = null;
    private     GameObject      goRewardIcon2 = null;
    private     RewardIcon      rewardIcon2 = null;

	public		UILabel			labelItemName1 = null;
	public		UILabel			labelItemName2 = null;
	public		UILabel			labelItemCount1 = null;
	public		UILabel			labelItemCount2 = null;

    public	void	Set( RankRewardDataItem data )
    {
        const bool  isActive = true;

        // Comparing with the constant true gives the same result as using each flag directly.
        goRankRoot.SetActive( data.isFirst == isActive );
        goBG.SetActive( data.bgType == isActive );
		goPlayerIcon.SetActive( data.myRank == isActive );
        goComplete.SetActive( data.isComplete == isActive );

        // Completed rows are gray even when they are the player's own rank; otherwise the player's
        // rank is yellow and others are white.
        Color baseColor = data.myRank ? Color.yellow : Color.white;
                baseColor = data.isComplete ? Color.gray : baseColor;

        labelRank.color = baseColor;
        labelItemCount1.color = baseColor;
        labelItemCount2.color = baseColor;
        labelItemName1.color = baseColor;
        labelItemName2.color = baseColor;

        // Icons from the previous use of this recycled row go back to the pool before new ones are
        // taken, so the row holds at most one icon per reward slot.
        if( goRewardIcon1 != null )
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/RewardIcon", goRewardIcon1 );
            goRewardIcon1	= null;
            rewardIcon1     = null;
        }
        if( goRewardIcon2 != null )
        {
            MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/RewardIcon", goRewardIcon2 );
            goRewardIcon2	= null;
            rewardIcon2     = null;
        }

		// A range is printed as upper then lower, each through the text_rank format, for example
		// upper 4 and lower 10 give rank 4 ~ rank 10; equal bounds print one rank.
		if( data.lower != data.upper )
        {
            labelRank.text  = SB.Str( SB.FormatStr( SystemString.Get( "text_rank" ), data.upper ), "~", SB.FormatStr( SystemString.Get( "text_rank" ), data.lower ) );
		}
		else
		{
            labelRank.text = SB.FormatStr( SystemString.Get( "text_rank" ), data.lower );
		}

        OnReleaseUIResources();

        // An item id of 0 or less hides the whole reward block and leaves that icon null, so
        // OnReleaseUIResources has nothing to return for it.
        if (data.item_id1 > 0)
        {
            goReward1.SetActive( true );
            goRewardIcon1	= MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject( "UI/Prefab/RewardIcon", tsmItem1 );
            rewardIcon1 = goRewardIcon1.GetComponent<RewardIcon>();
		    // SetItem returns the master item row used for the name label; the icon's own count is
		    // hidden because the count is shown in labelItemCount instead.
		    master_itemRow itemBase = rewardIcon1.SetItem( data.item_id1, data.amount1 );
            rewardIcon1.SetDisableItemCount();

            // Count label is the multiplication sign followed by the amount, for example ×5 for
            // amount 5.
            labelItemCount1.text = SB.Str( "×", data.amount1 );
            labelItemName1.text = itemBase.name;
        }
        else
        {
            goReward1.SetActive( false );
        }

        if (data.item_id2 > 0)
        {
            goReward2.SetActive( true );
            goRewardIcon2	= MonoSingletonDontDestroyed<UIPool>.Instance.GetGameObject( "UI/Prefab/RewardIcon", tsmItem2 );
            rewardIcon2 = goRewardIcon2.GetComponent<RewardIcon>();
        	master_itemRow itemBase = rewardIcon2.SetItem( data.item_id2, data.amount2 );
            rewardIcon2.SetDisableItemCount();

            labelItemCount2.text = SB.Str( "×", data.amount2 );
            labelItemName2.text = itemBase.name;
        }
        else
        {
            goReward2.SetActive( false );
        }
    }

	public override void	OnReleaseUIResources()
	{
        if( goRewardIcon1 != null )
        {
		    MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/RewardIcon", goRewardIcon1 );
		    goRewardIcon1	= null;
            rewardIcon1     = null;
	    }
        if( goRewardIcon2 != null )
        {
		    MonoSingletonDontDestroyed<UIPool>.Instance.Return( "UI/Prefab/RewardIcon", goRewardIcon2 );
		    goRewardIcon2	= null;
            rewardIcon2     = null;
	    }
    } // OnReleaseUIResources()
}
