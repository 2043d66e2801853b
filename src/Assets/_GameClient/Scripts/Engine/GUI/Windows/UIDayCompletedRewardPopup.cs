using Assets.Scripts.GUI.UI.Basewindow;
using RanchoBlastAnalytics;

public class UIDayCompletedRewardPopup : UIMultiRewardPopup
{
   
}
