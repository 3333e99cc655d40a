/*
 * Turns one static destination NAT rule, which pairs a real and a mapped address on an interface,
 * into rewritten firewall policies plus VIP objects, and builds text summaries that explain why a
 * policy was matched. ApplyNatToPolicy first decides which side is public by testing each address
 * against the RFC 1918 private blocks. It then checks the policy's source interface and first
 * destination address against the public side, and on overlap clones the policy and rewrites its
 * destination interface and addresses into VIP names. PublicIP and PrivateIP are assigned only
 * there, and the overlap, VIP and summary methods read them. The natBase object holds shared
 * state: the interface map, the address book, the VIP store, the nSeq name counter and the
 * merge-summary dictionary.
 */
using DalneTec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;


namespace DalneTec.Model.Tuning{
[Serializable()]
public class CiscoPIXDestinationNat: PIXNAT
{
#region property
	/// <summary>
	/// Interface the rule is bound to; it is compared with a policy's source interface and looked
	/// up in PIXNatIF to pick the destination interface for rewritten policies and VIPs.
	/// </summary>
	public string MappedIF { get; set; }
	/// <summary>
	/// Either an IP literal or an address-book name; PrivateNetwork decides whether this side or
	/// MappedAddr is the private one.
	/// </summary>
	public string RealAddr { get; set; }
	public string MappedAddr { get; set; }
	public string Netmask { get; set; }
	public string Comment { get; set; }
	/// <summary>
	/// Set by ApplyNatToPolicy; if neither address is private, it keeps whatever value it had
	/// before.
	/// </summary>
	public string PublicIP { get; set; }
	public string PrivateIP { get; set; }
	/// <summary>
	/// Filled by SummaryGenerator and cloned into natBase by InsertNatMergeSummary, so
	/// SummaryGenerator has to run first.
	/// </summary>
	public NATMergeSummary Summary { get; set; }
#endregion

#region public method
	/// <summary>
	/// Returns an empty list, or a list holding exactly one clone of the policy rewritten for this
	/// rule; the input policy itself is left unchanged.
	/// </summary>
	public override List<PolicyOrg> ApplyNatToPolicy(string package, PolicyOrg policy, NATTuningBase natBase)
	{
		List<PolicyOrg> ret = new List<PolicyOrg>();

	try
	{
		// don't care real or mapped
		if (PrivateNetwork(this.RealAddr, natBase))
		{
			this.PublicIP = MappedAddr;
			this.PrivateIP = RealAddr;
		}
		else if (PrivateNetwork(MappedAddr, natBase))
		{
			this.PublicIP = RealAddr;
			this.PrivateIP = MappedAddr;
		}

		// Deny policies and VPN policies never get a NAT copy.
		if (policy.strAction.Equals("deny")|| natBase.IsVPNPolicy(policy.strOriginal))
			return ret;

		// Only the first source interface is examined, and a policy whose first entry is "any"
		// yields nothing.
		if (policy.listSrcIntf[0].Equals("any") ) return ret;

		// check overlap
		bool bDstNatPolicyOverlap = CheckDstNatOverlap(policy, PublicIP, natBase);
		if (bDstNatPolicyOverlap)
		{
			// only one generated policy for a PIXNAT destination
			PolicyOrg tPolicy = policy.Clone();
			tPolicy.strAutoGenComment = Comment;
			ApplyDstNatToPolicy(tPolicy, package, policy.strOrigName, natBase);
			ret.Add(tPolicy);
		}
	}
	catch (Exception e)
	{
		// The message is logged and the exception is rethrown, so callers still see the failure.
		ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
		throw e;
	}

		return ret;
	}

	public void ApplyDstNatToPolicy(PolicyOrg natpolicy, string package, string strOrigPolicyName, NATTuningBase natBase)
	{
		// Runs in a fixed order: destination interface, then destination addresses turned into
		// VIPs, then NAT type, then naming and tagging; MergeDstAddr depends on PublicIP and
		// PrivateIP already being set.
		MergeInterface(natpolicy, natBase);
		MergeDstAddr(natpolicy, natBase);
		natpolicy.UpdateNATType(false, true, SNATType.Non);
		InsertNatPolicy(package, strOrigPolicyName, natpolicy,natBase);
	}
	
	public bool PrivateNetwork(String strIP, NATTuningBase natBase)
	{
		uint iip;
		if (TuningUtil.IsIPAddress(strIP))
		{
			iip = TuningUtil.IP2Int(strIP);
		}
		else
		{
			List<string> fwAddrIPList = natBase._FWAddressCollections.GetRangeFormatAddress(strIP);
			string[] arrTokens = fwAddrIPList[0].Split('-');
			iip = TuningUtil.IP2Int(arrTokens[0]);

		}

		uint ipMin = TuningUtil.IP2Int("10.0.0.0");
		uint ipMax = TuningUtil.IP2Int("10.255.255.255");
		if (iip >= ipMin && iip <= ipMax) return true;
		ipMin = TuningUtil.IP2Int("172.16.0.0");
		ipMax = TuningUtil.IP2Int("172.31.255.255");
		if (iip >= ipMin && iip <= ipMax) return true;
		ipMin = TuningUtil.IP2Int("192.168.0.0");
		ipMax = TuningUtil.IP2Int("192.168.255.255");
		if (iip >= ipMin && iip <= ipMax) return true;
		return false;
	}
	
	/// <summary>
	/// Both conditions must hold: the policy's source interface has to match MappedIF, and its
	/// first destination address has to overlap PublicIP. Any further destination entries are
	/// ignored.
	/// </summary>
	public bool CheckDstNatOverlap(PolicyOrg policy, string PublicIP, NATTuningBase natBase)
	{
		bool bFromMatch = CheckSrcIntfMatch(policy, this.MappedIF, natBase);
		if (bFromMatch)
		{
			bool bDstMatch = CheckDstAddrOverlap(PublicIP, policy.listDstAddr[0], natBase);
			if (bDstMatch )
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// A null or empty policy address returns false and "all" returns true. Otherwise a literal
	/// PublicIP is widened with Netmask into a "start-end" range, or a name is expanded through the
	/// address book, and any positive result from CheckListRangeOverlap counts as overlap.
	/// </summary>
	public bool CheckDstAddrOverlap(string PublicIP, string strPolicyDstAddr, NATTuningBase natBase)
	{
		if (!string.IsNullOrEmpty(strPolicyDstAddr))
		{
			if (strPolicyDstAddr.Equals("all"))
			{
				return true;
			}

			List<string> plist = new List<string>();
			if (TuningUtil.IsIPAddress(PublicIP))
			{
				string strIPRange = TuningUtil.GetIPRange(PublicIP, this.Netmask);
				plist.Add(strIPRange);
			}
			else
			{
				plist = natBase._FWAddressCollections.GetRangeFormatAddress(PublicIP);
			}

			List<string> plist2 = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyDstAddr);
			if (plist.Count > 0 && plist2.Count > 0)
			{
				int nRet = TuningUtil.CheckListRangeOverlap(plist, plist2, true);
				if (nRet > 0)
				{
					return true;
				}
			}
		}

		return false;
	}

	public void MergeInterface(PolicyOrg natpolicy, NATTuningBase natBase)
	{
		// natBase is expected to be the PIX tuning object; PIXNatIF maps rule interface names to
		// target interface names.
		Dictionary<string, PIXNatIF> dicPIXNatIF = ((natBase as NATTuningCiscoPIX)).PIXNatIF;
		if (dicPIXNatIF != null && this.MappedIF != "any")
		{
			// When MappedIF is not a key in the map, the destination interface becomes "any"; a
			// null map or a MappedIF of "any" leaves the interface as it was.
			natpolicy.listDstIntf[0] = (dicPIXNatIF.ContainsKey (this.MappedIF ) ? dicPIXNatIF [this.MappedIF].MappedName : "any");
		}
	}

	/// <summary>
	/// Replaces the policy's whole destination list with VIP names. These cover the intersection of
	/// the public range and the policy's first destination address, or the full public range when
	/// that address is "all".
	/// </summary>
	public void MergeDstAddr(PolicyOrg natpolicy, NATTuningBase natBase)
	{
		string strPublicIPRange = "";
		var tmpList = new List<string>();
		if (TuningUtil.IsIPAddress(PublicIP))
		{
			strPublicIPRange = TuningUtil.GetIPRange(PublicIP, this.Netmask);
		}
		else
		{
			tmpList = natBase._FWAddressCollections.GetRangeFormatAddress(PublicIP);
			string[] arrTokens = tmpList[0].Split('-');
			// For a named PublicIP, only the start of its first range is kept, and Netmask is
			// applied to it again.
			strPublicIPRange = TuningUtil.GetIPRange(arrTokens[0], this.Netmask);
			// Cleared so tmpList holds nothing but the single computed public range.
			tmpList.Clear();
		}

		tmpList.Add(strPublicIPRange);

		List<string> listDstAddrMergeRange;
		if (natpolicy.listDstAddr[0] == "all")
		{
			listDstAddrMergeRange = tmpList;
		}
		else
		{
			var policyDstAddrList = natBase._FWAddressCollections.GetRangeFormatAddress(natpolicy.listDstAddr[0]);
			listDstAddrMergeRange = TuningUtil.GetListRangeOverlap(tmpList, policyDstAddrList, true);
		}
		natpolicy.listDstAddr = this.GetDstVIP(listDstAddrMergeRange, natBase);
	}

	/// <summary>
	/// Maps each public range in listRange onto the private side by keeping its offset from the
	/// start of the public block.
	/// </summary>
	public List<string> GetDstVIP(List<string> listRange, NATTuningBase natBase) {
		string strPublicIP;
		if(TuningUtil.IsIPAddress(PublicIP)){
			strPublicIP = TuningUtil.GetIPRange(PublicIP, this.Netmask);
		}else{
			List<string> listPublicIPRange = natBase._FWAddressCollections.GetRangeFormatAddress(PublicIP);
			strPublicIP = listPublicIPRange[0];
		}
		
		var arrPublicTokens = strPublicIP.Split('-');
		uint PublicStart = TuningUtil.IP2Int(arrPublicTokens[0]);

		string strPrivateIP ;
		if(TuningUtil.IsIPAddress(PrivateIP)){
			strPrivateIP = TuningUtil.GetIPRange(PrivateIP, this.Netmask);
		}else{
			List<string> listPrivateIPRange = natBase._FWAddressCollections.GetRangeFormatAddress(PrivateIP);
			strPrivateIP = listPrivateIPRange[0];
		}
		var arrPrivateTokens = strPrivateIP.Split('-');
		uint PrivateStart = TuningUtil.IP2Int(arrPrivateTokens[0]);

		List<string> ret = new List<string>();
		foreach (string strRange in listRange)
		{
			
			var arrTokens = strRange.Split('-');
			uint StartIP = TuningUtil.IP2Int(arrTokens[0]);
			string PrivateStartIP = TuningUtil.Int2IP(StartIP -PublicStart+PrivateStart);

			// Each range must have the form "start-end"; only the private start is passed, so the
			// VIP's size follows from the public range.
			string strVIP = this.GenerateVIP(arrTokens[0], arrTokens[1], PrivateStartIP , natBase);
			ret.Add(strVIP);
		}
		return ret;
	}

	/// <summary>
	/// Builds the name as "vip-start" for a single address or "vip-start_end" for a range, so the
	/// same public range always yields the same name. The VIP is stored in natBase under that name,
	/// and the name is returned.
	/// </summary>
	public string GenerateVIP(string PublicStart, string PublicEnd, string PrivateStart , NATTuningBase natBase)
	{
		VIP ret = new VIP();

		if (PublicStart == PublicEnd)
		{
			ret.Name = "vip-" + PublicStart;
		}
		else
		{
			ret.Name = "vip-" + PublicStart + "_" + PublicEnd;
		}
		ret.ExtIPStart = PublicStart;
		ret.ExtIPEnd = PublicEnd;
		ret.MappedIPStart = PrivateStart;
		Dictionary<string, PIXNatIF> dicPIXNatIF = ((natBase as NATTuningCiscoPIX)).PIXNatIF;
		if (dicPIXNatIF != null)
		{
			// The external interface is resolved with the same lookup as MergeInterface, falling
			// back to "any" for an unknown interface.
			ret.ExtInterface = (dicPIXNatIF.ContainsKey(this.MappedIF) ? dicPIXNatIF[this.MappedIF].MappedName : "any");
		}
		natBase.InsertNatVIP(ret.Name, ret);
		return ret.Name;
	}

	public void InsertNatPolicy(string package, string strPolicyID, PolicyOrg natpolicy, NATTuningBase natBase)
	{
		try
		{
			// Post-increment: the policy takes the current nSeq as its name and the counter moves
			// on, which is why SummaryGenerator later reads nSeq - 1.
			natpolicy.strName = Convert.ToString(((natBase as NATTuningCiscoPIX)).nSeq++);
			natpolicy.strOriginal = "nat rule";
			natpolicy.nIndex = 0;
			// Tags the policy with this rule so it can be traced back to the NAT entry that
			// produced it.
			natpolicy.NATTag = this;
		}
		catch(Exception e)
		{
			ConverterManager.Instance.CurrentLogger.Error("Exception: " + e.Message);
			throw e;
		}		
	}

	/// <inheritdoc/>
	public override List<PolicyOrg> GetNatGenPolicy(string package, string policyName, NATTuningBase natBase) {
		// Always returns an empty list; policies for this rule are produced through
		// ApplyNatToPolicy.
		return new List<PolicyOrg>();
	}

	public override bool HasReferenceWithAddress(string Name)
	{
		// Matches by exact name on either side, so a literal IP matches only identical text.
		return RealAddr == Name || MappedAddr == Name;
	}

	/// <inheritdoc/>
	public override List<OriginalPolicy> GetRelatedOriginalPolicy(List<OriginalPolicy> pList, NATTuningBase natBase) {
		// Uses the middle section of the "root" package, whatever package the rule belongs to.
		var policies = ConverterManager.Instance.CurrentTuningJob.PolicyPackages["root"][GlobalLocationType.Middle];

		List<OriginalPolicy> overlappedPolicies = new List<OriginalPolicy>();
		var cast_list = pList.ConvertAll(x => (CiscoPIXPolicy)x);
		// idx carries over between original policies, so each search resumes at the last match,
		// which relies on both lists being in the same order. A failed search resets idx to 0 for
		// the next one.
		int idx=0;
		foreach (CiscoPIXPolicy pix_policy in cast_list)
		{
			if (pix_policy.Action.Equals("deny")) continue;
			PolicyOrg policy = null;
			for (;idx<policies.Count;idx++){
				if(policies[idx].strName == pix_policy.LORNELIOPolicyName && policies[idx].strOrigName == pix_policy.DistinguishName )
				{
					policy = policies[idx];
					break;
				}
			}
			bool bDstNatPolicyOverlap = false;
			if (policy != null){
				
				if(natBase.IsVPNPolicy(policy.strOriginal))
					continue;
				bDstNatPolicyOverlap = CheckDstNatOverlap(policy, this.PublicIP, natBase);
			}else{
				// When no match is found, the original policy is not counted as overlapped.
				idx=0;
			}
			if (bDstNatPolicyOverlap)
			{
				overlappedPolicies.Add(pix_policy);
			}
		}
		return overlappedPolicies;
	}
	
	/// <inheritdoc/>
	public override List<string> GetNatReviewColName()
	{
		// Column order has to line up with GetNatReviewRowContent.
		string[] listColName = new string [] { "Interface", "Public Address", "Private Address", "Netmask" };
		return new List<string>( listColName );
	}

	/// <inheritdoc/>
	public override List<string> GetNatReviewRowContent()
	{
		// RealAddr always goes under "Public Address" and MappedAddr under "Private Address",
		// whichever side PrivateNetwork classified as private.
		string[] listContent = new string[] { this.MappedIF , this.RealAddr , this.MappedAddr , this.Netmask  };
		return new List<string>( listContent );
	}

	/// <inheritdoc/>
	public override List<string> GetMergeFormRowContent()
	{
		List<string> result = new List<string>();
		// The leading "Destination" cell marks the rule kind ahead of the shared review columns.
		result.Add("Destination");
		result.AddRange(GetNatReviewRowContent());
		return result;
	}

	/// <summary>
	/// Creates the nested package, policy and nIndex dictionaries on demand. The first summary
	/// stored for a key is kept, and later calls never overwrite it.
	/// </summary>
	public void InsertNatMergeSummary(string package, string strPolicyID, NATTuningBase natBase)
	{
		NATTuningCiscoPIX natBaseCiscoPIX = (natBase as NATTuningCiscoPIX);
		if (!natBaseCiscoPIX.PIXDestinationNatMergeSummary.ContainsKey(package))
			natBaseCiscoPIX.PIXDestinationNatMergeSummary[package] = new Dictionary<string, Dictionary<int, NATMergeSummary>>();

		if (!natBaseCiscoPIX.PIXDestinationNatMergeSummary[package].ContainsKey(strPolicyID))
			natBaseCiscoPIX.PIXDestinationNatMergeSummary[package][strPolicyID] = new Dictionary<int, NATMergeSummary>();

		if (!natBaseCiscoPIX.PIXDestinationNatMergeSummary[package][strPolicyID].ContainsKey(nIndex))
		{
			// Cloned so that later SummaryGenerator runs, which replace Summary, do not change the
			// stored copy.
			NATMergeSummary retSummary = this.Summary.Clone();
			natBaseCiscoPIX.PIXDestinationNatMergeSummary[package][strPolicyID][nIndex] = retSummary;
		}
	}

	/// <inheritdoc/>
	public override List<NATMergeSummary> GetNatMergeSummary(string package, string policyName, NATTuningBase natBase)
	{
		// Always returns a one-element list, holding either the stored summary or an empty one
		// when any key is missing.
		NATMergeSummary summary = new NATMergeSummary();
		NATTuningCiscoPIX natBaseCiscoPIX = (natBase as NATTuningCiscoPIX);
		if (natBaseCiscoPIX.PIXDestinationNatMergeSummary.ContainsKey(package) &&
			natBaseCiscoPIX.PIXDestinationNatMergeSummary[package].ContainsKey(policyName) &&
			natBaseCiscoPIX.PIXDestinationNatMergeSummary[package][policyName].ContainsKey(nIndex))
		{
			summary = natBaseCiscoPIX.PIXDestinationNatMergeSummary[package][policyName][nIndex];
		}
		return new List<NATMergeSummary>() { summary };
	}

	/// <summary>
	/// Must run after InsertNatPolicy, because NatPolicyName is rebuilt from nSeq - 1. The detailed
	/// address breakdown is appended only when the destination overlaps.
	/// </summary>
	public void SummaryGenerator(string package, PolicyOrg policy, NATTuningBase natBase)
	{
		Summary = new NATMergeSummary();
		Summary.Lsystem = package;
		Summary.PackageName = package;
		Summary.PolicyName = policy.strOrigName;
		Summary.NatPolicyName = Convert.ToString(((natBase as NATTuningCiscoPIX)).nSeq - 1);
		Summary.PolicyAction = policy.strAction;
		Summary.natType = NATType.CiscoPIXDestination;

		List<string> NATFrom = new List<string>();
		NATFrom.Add(MappedIF);
		Summary.PolicyFrom = policy.listSrcIntf;
		Summary.NATFrom = NATFrom;
		Summary.FromSummary = SummaryGeneratorFrom(policy.listSrcIntf, natBase);
		bool bDstMatch = CheckDstAddrOverlap(PublicIP, policy.listDstAddr[0], natBase);
		List<string> NATDstAddr = new List<string>();
		NATDstAddr.Add(RealAddr);
		Summary.PolicyDstAddr = policy.listDstAddr;
		Summary.NATDstAddr = NATDstAddr;
		Summary.DstAddrSummary =SummaryGeneratorDstAddr(policy.listDstAddr, bDstMatch ,  natBase);
		if (bDstMatch)
		{
			string addrSummary = SummaryGeneratorDstAddrDetail(policy, natBase);
			Summary.DstAddrSummary += addrSummary;
		}
	}

	public string SummaryGeneratorFrom(List<string> PolicyFrom, NATTuningBase natBase)
	{
		String strBlank = "";
		String strContent = "";
		strBlank = "    From interface [ ";
		// The result line at the end is fixed text and is not computed from PolicyFrom.
		strContent += "Destination NAT Rule : \n";
		strContent += strBlank + MappedIF + " ] ";
		if(MappedIF != "any")
		{
			Dictionary<string, PIXNatIF> TuningPIXNatIF = (natBase as NATTuningCiscoPIX).PIXNatIF;
			if (TuningPIXNatIF.ContainsKey(MappedIF))
			{
				// The extra detail appears only when MappedIF has an entry in the interface map.
				strContent +="( "+
					"interface name [ " + TuningPIXNatIF[MappedIF].Name +" ], "+
					"mapped to LORNELIO interface [ " + TuningPIXNatIF[MappedIF].MappedName + " ] "+")";
			}
		}
		strContent +="\n\n";

		strContent += "Policy : \n";
		strContent += strBlank + MiscUtil.StringListCatSummaryFormat(PolicyFrom, strBlank.Length) +" ]\n";
		strContent +="\n";
			 
		strContent += "==> Result : \n";
		strContent += "    Policy and Source NAT Rule \"source interface\" field overlapped\n";
		return strContent;
	}

	public string SummaryGeneratorDstAddr(List<string> PolicyDstAddr, bool bDstMatch, NATTuningBase natBase)
	{
		String strBlank = "";
		String strContent = "";
		strContent += "Destination NAT Rule : \n";
		strBlank = "    Public Address IP [ ";
		string RealIP = RealAddr;
		if (!string.IsNullOrEmpty(Netmask))
		{
			RealIP += "/" + Netmask;
		}
		strContent += strBlank + RealIP + " ]\n";
		strContent +="\n";

		strContent += "Policy : \n";
		strBlank = "    Destination Address [ ";
		strContent += strBlank + MiscUtil.StringListCatSummaryFormat(PolicyDstAddr, strBlank.Length) + " ]\n";	
		strContent +="\n";

		strContent += "==> Result : \n";
		if(bDstMatch) 
		{
			strContent += "    Policy and Source NAT Rule \"destination address\" field overlapped\n";
		}else{
			strContent += "    Policy and Source NAT Rule \"destination address\" field not overlapped\n";
		}

		return strContent;
	}

	public string SummaryGeneratorDstAddrDetail(PolicyOrg policy,NATTuningBase natBase)
	{
		String strSummary = "\n";
		strSummary += "Detail address overlap information:\n";
		strSummary +="\n";

		strSummary += "NAT Public Address:\n";
		// Combines three sections, the NAT side, the policy side and the computed overlap, each
		// separated by a blank line.
		strSummary += SummaryGeneratorNatDstAddrContent(natBase);

		strSummary +="\n";

		strSummary += "Policy Destination Address:\n";
		strSummary += SummaryGeneratorPolicyAddrContent(policy.listDstAddr, natBase);

		strSummary +="\n";

		strSummary += "  Calculating address overlap between Destination NAT and Policy...\n";
		strSummary += SummaryGeneratorDstAddrMatch(policy.listDstAddr, natBase);
		
		strSummary +="\n";
		return strSummary;
	}

	public string SummaryGeneratorNatDstAddrContent(NATTuningBase natBase)
	{
		String strSummary = "";
		String strBlank = "";
		
		string strRealIP = RealAddr;
		if (!string.IsNullOrEmpty(Netmask))
		{
			strRealIP += "/" + Netmask;
		}

		strBlank = "    [ ";
		strSummary += strBlank + strRealIP + " ]\n";
		// An IP literal needs no address-book expansion, so only the header line is returned.
		if(TuningUtil.IsIPAddress(RealAddr))
		{
			return strSummary;
		}

		strSummary += "  Expanding NAT Address Book...\n";
		List<String> nameList = natBase._FWAddressCollections.FlatAddress(RealAddr);
		// One result equal to the input means the name is a leaf; an empty result means the
		// address book does not know the name.
		if(nameList.Count == 1)
		{
			if(nameList[0] == RealAddr){
				strSummary += "    \""+RealAddr+"\" is not expandable\n";
			}else{
				strSummary += "    \""+RealAddr+"\" expand to [ "+ nameList[0] +" ]\n";
			}
		}
		else if(nameList.Count == 0)
		{
			strSummary += "    \""+RealAddr+"\" cannot be identified\n";
		}
		else if(nameList.Count > 1)
		{
			strBlank =  "    \""+RealAddr+"\" expand to [ ";
			strSummary += strBlank + MiscUtil.StringListCatSummaryFormat(nameList, strBlank.Length) + " ]\n";
		}
		return strSummary;
	}
	
	public string SummaryGeneratorPolicyAddrContent(List<string> listPolicyAddr, NATTuningBase natBase)
	{
		String strSummary = "";
		String strBlank = "";

		strBlank = "    [ ";
		strSummary += strBlank + MiscUtil.StringListCatSummaryFormat(listPolicyAddr, strBlank.Length) + " ]\n";
		strSummary +="\n";

		strSummary += "  Expanding Policy Address Book...\n";
		foreach (string strPolicyAddr in listPolicyAddr) 
		{
			List<string> pList = natBase._FWAddressCollections.FlatAddress(strPolicyAddr);
			if(pList.Count == 1)
			{
				if(pList[0] == strPolicyAddr){
					strSummary += "    \""+strPolicyAddr+"\" is not expandable\n";
				}else{
					strSummary += "    \""+strPolicyAddr+"\" expand to [ "+ pList[0] +" ]\n";
				}
			}
			else if(pList.Count == 0)
			{
				// "all" has no address-book entry, so an empty expansion is reported as not
				// expandable rather than unidentified.
				if(strPolicyAddr == "all"){
					strSummary += "    \""+strPolicyAddr+"\" is not expandable\n";
				}else{
					strSummary += "    \""+strPolicyAddr+"\" cannot be identified\n";
				}
			}
			else if(pList.Count > 1)
			{
				strBlank =  "    \""+strPolicyAddr+"\" expand to [ ";
				strSummary += strBlank + MiscUtil.StringListCatSummaryFormat(pList, strBlank.Length) + " ]\n";
			}
		}

		return strSummary;
	}

	public string SummaryGeneratorDstAddrMatch(List<string> listPolicyDstAddr, NATTuningBase natBase)
	{
		string strSummary = "";
		// "all" and an exact name match cut the report short; otherwise both exact-match checks
		// below may each add a line before the per-record details.
		if (listPolicyDstAddr.Contains("all"))
		{
			strSummary += "    Detect Policy Destination Address \"all\", directly using NAT Destination Address.\n";
			return strSummary;
		}
		if (listPolicyDstAddr.Contains(RealAddr))
		{
			strSummary += "    Detect Policy Destination Address can exactly match NAT Destination Address.\n";
			return strSummary;
		}

		List<NATMergeRecord> matchSummary = SummaryGeneratorGetAddrMatch(listPolicyDstAddr, natBase);
		if(matchSummary.Count == 1){
			bool bJudge = true;
			foreach (NATMergeRecord r in matchSummary)
			{
				if(this.RealAddr != r.result)
				{
					bJudge = false;
					break;
				}
			}
			if(bJudge)
			{
				strSummary += "    Detect NAT Destination Address can exactly match Policy Destination Address.\n";
			}

		}
		if (matchSummary.Count == listPolicyDstAddr.Count)
		{
			bool bJudge = true;
			foreach (NATMergeRecord r in matchSummary)
			{
				if (!listPolicyDstAddr.Contains(r.result))
				{
					bJudge = false;
					break;
				}
			}
			if (bJudge)
			{
				strSummary += "    Detect Policy Destination Address can exactly match NAT Destination Address.\n";
			}

		}

		foreach (NATMergeRecord r in matchSummary)
		{
			string strBlank = "";
			// The match counts as exact when the record's result name itself appears in the list;
			// otherwise it is reported as partial.
			if (r.natList.Contains(r.result))
			{
				strBlank = "    \"" + r.result + "\" exactly match nat [ ";
				strSummary += strBlank + MiscUtil.StringListCatSummaryFormat(r.natList, strBlank.Length) + " ]\n";
			}
			else
			{
				strBlank = "    \"" + r.result + "\" partially match nat [ ";
				strSummary += strBlank + MiscUtil.StringListCatSummaryFormat(r.natList, strBlank.Length) + " ]\n";
			}

			if (r.policyList.Contains(r.result))
			{
				strBlank = "    \"" + r.result + "\" exactly match policy [ ";
				strSummary += strBlank + MiscUtil.StringListCatSummaryFormat(r.policyList, strBlank.Length) + " ]\n";
			}
			else
			{
				strBlank = "    \"" + r.result + "\" partially match policy [ ";
				strSummary += strBlank + MiscUtil.StringListCatSummaryFormat(r.policyList, strBlank.Length) + " ]\n";
			}
		}
		return strSummary;
	}

	public List<NATMergeRecord> SummaryGeneratorGetAddrMatch(List<string> listPolicyAddr, NATTuningBase natBase)
	{
		//Find out where is the overlap
		List<NATMergeRecord> matchSummary = new List<NATMergeRecord>();
		foreach (string PolicyAddr in listPolicyAddr)
		{
			List<string> tmpList = new List<string>();

			// nat address string to Addr Range
			string ExtRange = "";
			// for nat RealAddr
			string NetmaskTmp = (String.IsNullOrEmpty(this.Netmask)) ? "255.255.255.255" : this.Netmask;
			
			if (TuningUtil.IsIPAddress(RealAddr))
			{
				ExtRange = TuningUtil.GetIPRange(RealAddr, NetmaskTmp);
			}
			else
			{
				List<string> fwAddrIPList = natBase._FWAddressCollections.GetRangeFormatAddress(RealAddr);
				var arrTokens = fwAddrIPList[0].Split('-');
				// When the first address-book entry is not "start-end", ExtRange stays empty and
				// the overlap is computed against an empty string.
				if(arrTokens.Count() == 2)
				{
					ExtRange = TuningUtil.GetIPRange(arrTokens[0], NetmaskTmp);
				}
			}

			tmpList.Add(ExtRange);
			
			// iterate each policy address
			List<string> listRange1 =  natBase._FWAddressCollections.GetRangeFormatAddress(PolicyAddr);
			List<string> listOverlaps = TuningUtil.GetListRangeOverlap(tmpList, listRange1, true);
			if(listOverlaps.Count > 0)
			{
				//Check if either list unchanged
				if(TuningUtil.ListSubtract(tmpList, listOverlaps).Count == 0)
				{
					NATMergeRecord record = new NATMergeRecord("Real IP", "Real IP", PolicyAddr);
					matchSummary.Add(record);
				}
				else if(TuningUtil.ListSubtract(listRange1, listOverlaps).Count == 0)
				{
					NATMergeRecord record = new NATMergeRecord(PolicyAddr, "Real IP", PolicyAddr);
					matchSummary.Add(record);
				}
				else
				{
					//Different results, construct one merge record for each overlap
					foreach (string strRange in listOverlaps)
					{
						string name = SummaryGeneratorGetAddressName(strRange);
						NATMergeRecord record = new NATMergeRecord(name, "Real IP", PolicyAddr);
						matchSummary.Add(record);
					}
				}
			}		
		}
		// Records from all policy addresses are combined by RecordMerge before they are returned.
		return NATMergeRecord.RecordMerge(matchSummary);
	}

	public string SummaryGeneratorGetAddressName(string strRange)
	{
		var arrTokens = strRange.Split('-');
		if(arrTokens.Count() != 2)
		{
			return null;
		}
		else if((arrTokens[0] == "0.0.0.0") && (arrTokens[1] == "255.255.255.255"))
		{
			return "all";
		}
		else if(arrTokens[0] == arrTokens[1])
		{
			return "h-"+arrTokens[0];
		}
		else
		{
			return "r-"+strRange;
		}
	}
#endregion
}

}
