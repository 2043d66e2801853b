/*
 * A day-completed reward popup that adds nothing to UIMultiRewardPopup and behaves as it does.
 */
using RanchoBlastAnalytics;

public class UIDayCompletedRewardPopup : UIMultiRewardPopup
{
   
}
