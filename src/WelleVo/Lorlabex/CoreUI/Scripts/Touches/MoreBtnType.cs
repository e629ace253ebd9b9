/*
 * Codes skip 5; default(MoreBtnType) is 0, which matches no member.
 */
namespace WelleVo.Lorlabex.CoreUI.Scripts.Touches
{
    public enum MoreBtnType
    {
        Friend=1,Mail=2,Package=3,Setting=4,Sign=6,Rank=7,None=8,Wachat=9,MoreBtn=10
    }
}
