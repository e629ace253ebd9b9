/*
 * Requests the "hc_balance" coin balance and, on a successful reply, reads the result as an
 * integer and passes it to BalanceHelper.SetBalance with true.
 */
using FendeNor.Lorlabex.Core;
using WelleVo.MatchEngine.Libs;
using WelleVo.Utils;
using WelleVo.Lorlabex.Core.DataHelpers;

namespace WelleVo.Lorlabex.Core.NetUtils.Backend
{
	public class GetBalanceCommand : Command
	{
		public GetBalanceCommand () : base("hc_balance")
		{
		}
		
		public override void ProcessReply (CommandReply reply)
		{
			if(reply.Success) 
			{
				int newBalance=reply.Result.AsInt;
				LogManager.Debug(LogTags.COINS, "GetBalanceCommand > Balance Update:{0} Coins",newBalance);
				BalanceHelper.SetBalance(newBalance,true);
			}
		}
	}    
}
