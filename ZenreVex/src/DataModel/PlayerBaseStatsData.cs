/*
 * Plain record of a nickname with boolean flags for Vpip, Pfr, limp and their opportunities.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.DataModel
{
    public class PlayerBaseStatsData
    {
	    public string Nickname;
	    public bool DidVpip;
	    public bool DidPfr;
	    public bool VpipOpp;

	    public bool DidLimp;
	    public bool LimpOpp;
    }
}
