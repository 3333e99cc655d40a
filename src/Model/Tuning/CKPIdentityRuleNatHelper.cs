/*
 * Turns a Checkpoint identity NAT rule into narrowed copies of one firewall policy. It tests the
 * NAT rule's original source, destination and service against the policy through twelve private
 * matchers, tried in a fixed order from exact name equality, through wildcard and name checks, to
 * range-content checks. CheckOverlap only reports whether a case fits, and it gates the content
 * cases on the merge depth. ApplyIdentityNatByRuleSet clones the policy for the first case that
 * fits and does not consult that depth. Narrowing goes through CalculateAddress and
 * CalculateService, which compare flattened member names first and fall back to range content,
 * registering new host, range and service objects in natBase when an overlap has no existing name.
 * Every method works on the natRule, fwRule and natBase set in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalneTec.Utils;

namespace DalneTec.Model.Tuning
{
	public class CKPIdentityRuleNatHelper : CKPRuleNatHelper
	{
		/// <summary>
		/// Keeps the NAT rule and policy for every later check. Base must be a NATTuningCheckpoint:
		/// the as-cast gives null for any other type, and the depth lookup below reads through
		/// natBase straight away.
		/// </summary>
		public CKPIdentityRuleNatHelper(CKPRuleNat nat, PolicyOrg policy, NATTuningBase Base)
		{
			natRule = nat;
			fwRule = policy;

			natBase = Base as NATTuningCheckpoint;
			listNatPolicy = new List<PolicyOrg>();
			// The merge depth chosen for Checkpoint rule NAT decides which matchers CheckOverlap
			// runs; Off makes it report no overlap at all.
			natMergeDepth = natBase.CKPNatMergeDepth[NATType.CheckpointRule];
			// When the policy has no saved original source list, a copy of the current source list
			// is stored. The copy is a separate list, so clearing or adding to listSrcAddr
			// afterwards leaves it as it is.
			if (fwRule.listOrigSrcAddr.Count == 0)
			{
				fwRule.listOrigSrcAddr = new List<string>(fwRule.listSrcAddr);
			}
		}

		/// <summary>
		/// Source Orig address and destination orig address is matched by policy src/dst address exactly.
		/// Service orig is matched by policy service exactly.
		/// </summary>
		/// <returns></returns>
		private bool IdentityRuleNat_Policy_1_1()
		{
			// Each test is an ordinal, case-sensitive membership check on the names as written; no
			// group is flattened here. All three tests run before they are combined, and a match
			// needs every one.
			bool bSrc = fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr);

			bool bDst = fwRule.listDstAddr.Contains(natRule.DstOrigAddr);

			bool bServ = fwRule.listService.Contains(natRule.OrigService);

			if ((bSrc && bDst && bServ) == true)
				return true;

			return false;
		}

		/// <summary>
		/// Source Orig address and destination orig address is matched by policy src/dst address exactly.
		/// Service orig is matched by ANY or by policy service name.
		/// </summary>
		/// <returns></returns>
		private bool IdentityRuleNat_Policy_2_1()
		{
			bool bSrc = fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr);

			bool bDst = fwRule.listDstAddr.Contains(natRule.DstOrigAddr);

			// The wildcard spellings differ by side: the policy list is searched for "ANY" while
			// the NAT field is compared with "Any", both case-sensitively. CheckServiceName runs
			// only when neither wildcard is present, because || stops at the first true operand.
			bool bServ = fwRule.listService.Contains("ANY") ||
						 natRule.OrigService.Equals("Any") ||
						 CheckServiceName();

			if ((bSrc && bDst && bServ) == true)
				return true;

			return false;
		}

		/// <summary>
		/// Source Orig address is matched by policy src address exactly.
		/// Destination Orig address is matched by any address.
		/// Service orig is matched by ANY or by policy service name.
		/// </summary>
		/// <returns></returns>
		private bool IdentityRuleNat_Policy_2_2()
		{
			bool bSrc = fwRule.listSrcAddr.Contains(natRule.SrcOrigAddr);

			// For addresses the policy wildcard is "all", not "ANY"; the NAT side is still
			// compared with "Any".
			bool bDst = fwRule.listDstAddr.Contains("all") || 
				        natRule.DstOrigAddr.Equals("Any");

			bool bServ = fwRule.listService.Contains("ANY") ||
						 natRule.OrigService.Equals("Any") ||
						 CheckServiceName();

			if ((bSrc && bDst && bServ) == true)
				return true;

			return false;
		}

		/// <summary>
		/// Source orig address is matched by policy src address name.
		/// Destination orig address is matched by any address.
		/// Service orig is matched by ANY or by policy service name.
		/// </summary>
		/// <returns></returns>
		private bool IdentityRuleNat_Policy_2_3()
		{
			// CheckAddressName receives the single NAT name and the whole policy list; the content
			// helper used by the later cases takes its arguments in the same order.
			bool bSrc = this.CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);

			bool bDst = fwRule.listDstAddr.Contains("all") ||
						natRule.DstOrigAddr.Equals("Any");

			bool bServ = fwRule.listService.Contains("ANY") ||
						 natRule.OrigService.Equals("Any") ||
						 CheckServiceName();

			if ((bSrc && bDst && bServ) == true)
				return true;

			return false;
		}

		/// <summary>
		/// Source orig address is matched by policy src address name.
		/// Dest orig address is matched by policy dst address name.
		/// Service orig is matched by ANY or by policy service name.
		/// </summary>
		private bool IdentityRuleNat_Policy_2_4()
		{
			bool bSrc = this.CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);
			// Both address sides go through CheckAddressName here; neither side gets a wildcard
			// test of its own.
			bool bDst = this.CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);

			bool bServ = fwRule.listService.Contains("ANY")      || 
						 natRule.OrigService.Equals("Any") ||
						CheckServiceName();

			if ((bSrc && bDst && bServ) == true)
				return true;

			return false;
		}

		/// <summary>
		/// Source orig address is matched by any address.
		/// Dest orig address is matched by policy dst address name.
		/// Service orig is matched by ANY or by policy service name.
		/// </summary>
		private bool IdentityRuleNat_Policy_2_5()
		{
			// Source is the wildcard side in this case: a policy source of "all" or a NAT source
			// of "Any" fits any value on the other side.
			bool bSrc = fwRule.listSrcAddr.Contains("all") ||
						natRule.SrcOrigAddr.Equals("Any");

			bool bDst = this.CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);

			bool bServ = fwRule.listService.Contains("ANY") ||
						 natRule.OrigService.Equals("Any") ||
						 CheckServiceName();

			if ((bSrc && bDst && bServ) == true)
				return true;

			return false;
		}

		/// <summary>
		/// Source orig address is matched by any address.
		/// Dest orig address is matched by policy dst address exactly.
		/// Service orig is matched by ANY or by policy service name.
		/// </summary>
		private bool IdentityRuleNat_Policy_2_6()
		{
			bool bSrc = fwRule.listSrcAddr.Contains("all") || 
						natRule.SrcOrigAddr.Equals("Any");

			// Destination must appear by exact name in the policy list, so this case mirrors 2_2
			// with source and destination swapped.
			bool bDst = fwRule.listDstAddr.Contains(natRule.DstOrigAddr);

			bool bServ = fwRule.listService.Contains("ANY") ||
						 natRule.OrigService.Equals("Any") ||
						 CheckServiceName();

			if ((bSrc && bDst && bServ) == true)
				return true;

			return false;
		}

		/// <summary>
		/// Source orig address is matched by policy src address name.
		/// Dst orig address is contained in policy dst address by content.
		/// Service orig is matched by ANY or by policy service name.
		/// </summary>
		private bool IdentityRuleNat_Policy_2_7()
		{
			bool bSrc = this.CheckAddressName(natRule.SrcOrigAddr, fwRule.listSrcAddr);

			// CheckOverlap runs this case only at Content depth, while ApplySourceExactly_2_7
			// calls it at any depth.
			bool bDst = this.CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);

			bool bServ = fwRule.listService.Contains("ANY") ||
						 natRule.OrigService.Equals("Any") ||
						 CheckServiceName();

			if ((bSrc && bDst && bServ) == true)
				return true;

			return false;
		}

		/// <summary>
		/// Source orig address is contained in policy src address by content.
		/// Dst orig address is matched by policy dst address name.
		/// Service orig is matched by ANY or by policy service name.
		/// </summary>
		private bool IdentityRuleNat_Policy_2_8()
		{
			// Content test on the source and name test on the destination: the swapped form of
			// 2_7.
			bool bSrc = this.CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);

			bool bDst = this.CheckAddressName(natRule.DstOrigAddr, fwRule.listDstAddr);

			bool bServ = fwRule.listService.Contains("ANY") ||
						 natRule.OrigService.Equals("Any") ||
						 CheckServiceName();

			if ((bSrc && bDst && bServ) == true)
				return true;

			return false;
		}

		/// <summary>
		/// Source orig address is contained in policy src address by content.
		/// Dst orig address is matched by any address.
		/// Service orig is matched by ANY or by policy service name.
		/// </summary>
		private bool IdentityRuleNat_Policy_2_9()
		{
			// Content test on the source with a wildcard destination; 2_10 is the swapped form.
			bool bSrc = this.CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);

			bool bDst = fwRule.listDstAddr.Contains("all") ||
						natRule.DstOrigAddr.Equals("Any");

			bool bServ = fwRule.listService.Contains("ANY") ||
						 natRule.OrigService.Equals("Any") ||
						 CheckServiceName();

			if ((bSrc && bDst && bServ) == true)
				return true;

			return false;
		}

		/// <summary>
		/// Source orig address is matched by any address.
		/// Dst orig address is contained in policy dst address by content.
		/// Service orig is matched by ANY or by policy service name.
		/// </summary>
		private bool IdentityRuleNat_Policy_2_10()
		{
			bool bSrc = fwRule.listSrcAddr.Contains("all") ||
						natRule.SrcOrigAddr.Equals("Any");

			bool bDst = this.CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);

			bool bServ = fwRule.listService.Contains("ANY") ||
						 natRule.OrigService.Equals("Any") ||
						 CheckServiceName();

			if ((bSrc && bDst && bServ) == true)
				return true;

			return false;
		}

		/// <summary>
		/// Source orig address is contained in policy src address by content.
		/// Dst orig address is contained in policy dst address by content.
		/// Service orig is matched by ANY or by policy service name.
		/// </summary>
		private bool IdentityRuleNat_Policy_3_1()
		{
			// Both address sides are checked by content, the loosest address test, so this case
			// comes last in both CheckOverlap and ApplyIdentityNatByRuleSet.
			bool bSrc = this.CheckAddressContent(natRule.SrcOrigAddr, fwRule.listSrcAddr);
			bool bDst = this.CheckAddressContent(natRule.DstOrigAddr, fwRule.listDstAddr);
			bool bServ = fwRule.listService.Contains("ANY") ||
						 natRule.OrigService.Equals("Any") ||
						 CheckServiceName();

			if ((bSrc && bDst && bServ) == true)
				return true;

			return false;
		}

		/// <summary>
		/// Reports whether the NAT rule fits the policy under the configured merge depth, without
		/// building anything. Name depth tries cases 1_1 through 2_6, and Content depth tries those
		/// and then 2_7 through 3_1. Any depth other than Off, Name or Content ends at the final
		/// return false.
		/// </summary>
		public override bool CheckOverlap()
		{
			if(natMergeDepth == NATMergeDepth.Off)
				return false;

			if (natMergeDepth == NATMergeDepth.Name || natMergeDepth == NATMergeDepth.Content)
			{
				// Cases run from strictest to loosest, and the method returns true as soon as any
				// one matches.
				bool bRes = IdentityRuleNat_Policy_1_1();
				if (bRes == true)
					return true;

				bRes = IdentityRuleNat_Policy_2_1();
				if (bRes == true)
					return true;

				bRes = IdentityRuleNat_Policy_2_2();
				if (bRes == true)
					return true;

				bRes = IdentityRuleNat_Policy_2_3();
				if (bRes == true)
					return true;

				bRes = IdentityRuleNat_Policy_2_4();
				if (bRes == true)
					return true;

				bRes = IdentityRuleNat_Policy_2_5();
				if (bRes == true)
					return true;

				bRes = IdentityRuleNat_Policy_2_6();
				if (bRes == true)
					return true;

				// The content-based cases are added only at Content depth.
				if (natMergeDepth == NATMergeDepth.Content)
				{

					bRes = IdentityRuleNat_Policy_2_7();
					if (bRes == true)
						return true;

					bRes = IdentityRuleNat_Policy_2_8();
					if (bRes == true)
						return true;

					bRes = IdentityRuleNat_Policy_2_9();
					if (bRes == true)
						return true;

					bRes = IdentityRuleNat_Policy_2_10();
					if (bRes == true)
						return true;

					bRes = IdentityRuleNat_Policy_3_1();
					if (bRes == true)
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Works out the address list for one side of the new policy from a NAT address name and
		/// the policy's list for that side. A policy entry "all" short-circuits to the NAT name
		/// alone. Otherwise both sides are flattened into member names and compared by name. When
		/// names overlap, the result is the NAT name, the policy list, or the name overlap plus
		/// content matches. When none do, the decision rests on range content from
		/// CalculateAddressContent, and an empty list comes back if nothing overlaps there either.
		/// </summary>
		public List<string> CalculateAddress(string NatSrcAddr, List<string> listSrcAddr)
		{
			List<string> listResultSrcAddr = new List<string>();
			List<string> listPolicyAddr = new List<string>();
			List<string> listNatAddr = new List<string>();

			foreach (string strpolicyAddr in listSrcAddr)
			{
				// The scan stops at the first "all" entry and drops any flattened names gathered
				// before it. Example: listSrcAddr [g1, "all"] with NAT name n gives [n].
				if (strpolicyAddr.Equals("all"))
				{
					listResultSrcAddr.Add(NatSrcAddr);
					return listResultSrcAddr;
				}
				else
				{
					// FlatAddress expands each policy entry, so groups contribute their members by
					// name.
					listPolicyAddr.AddRange(natBase._FWAddressCollections.FlatAddress(strpolicyAddr));
				}
			}

			listNatAddr.AddRange(natBase._FWAddressCollections.FlatAddress(NatSrcAddr));
			// listResultSrcAddr now holds the member names common to both sides, as given by
			// GetListNameOverlap.
			listResultSrcAddr = TuningUtil.GetListNameOverlap(listPolicyAddr, listNatAddr);

			//Same address name
			if (listResultSrcAddr.Count > 0)
			{
				//All overlap
				if (TuningUtil.ListEqual(listResultSrcAddr, listNatAddr))
				{
					// The NAT name stands in for all of its members. For example, NAT members [a]
					// and policy members [a, b] share [a], which equals the NAT side, so the
					// result is [n].
					return new List<string> { NatSrcAddr };
				}

				//partial overlap
				List<string> listNonOverlapAddr_Policy = new List<string>();
				// Policy members missing from the name overlap are the only ones left to compare
				// by content.
				foreach (String addr in listPolicyAddr)
				{
					if (listResultSrcAddr.Contains(addr) == false)
					{
						listNonOverlapAddr_Policy.Add(addr);
					}
				}


				if (listNonOverlapAddr_Policy.Count > 0)
				{
					// Content is compared between all NAT members and only the leftover policy
					// members.
					List<string> listResultSrcAddrContent = CalculateAddressContent(listNatAddr, listNonOverlapAddr_Policy);
					if (listResultSrcAddrContent.Count > 0)
					{
						// This compares the first policy entry, not every entry, against the NAT
						// address, once both are merged into normalized ranges.
						List<string> listPolicyAddrSorted = natBase._FWAddressCollections.GetRangeFormatAddress(listSrcAddr[0]);
						// Ranges are merged only when there are several, so that both sides reach
						// ListEqual in the same merged form.
						if (listPolicyAddrSorted.Count > 1)
						{
							listPolicyAddrSorted = TuningUtil.MergeListRangeOverlap(listPolicyAddrSorted);
						}
						List<string> listNatSrcAddrSorted = natBase._FWAddressCollections.GetRangeFormatAddress(NatSrcAddr);
						if (listNatSrcAddrSorted.Count > 1)
						{
							listNatSrcAddrSorted = TuningUtil.MergeListRangeOverlap(listNatSrcAddrSorted);
						}
						if (TuningUtil.ListEqual(listPolicyAddrSorted, listNatSrcAddrSorted))
						{
							//If content is same, use src address member
							return listSrcAddr;
						}

						// Otherwise the content matches are appended after the name overlap;
						// nothing here removes names that appear in both.
						listResultSrcAddr.AddRange(listResultSrcAddrContent);
					}
				}
				else if (listNonOverlapAddr_Policy.Count == 0)
				{
					//If all Policy srcaddr are over lap with nat src address
					//use src addr address, do not process NAT src address
					return listSrcAddr;
				}
			}
			else
			{
				//If there is no overlap, use member address first
				if(listPolicyAddr.Count ==  0)
				{
					// With no flattened policy members, the original entries whose names contain
					// "vip-" become the policy side instead; all other entries are ignored.
					foreach(string member in listSrcAddr)
					{
						if(member.Contains("vip-"))
						{
							listPolicyAddr.Add(member);
						}
					}
				}
				// Content comparison then decides: a result equal to all NAT members gives the NAT
				// name, one equal to all policy members gives the original policy entries, and
				// anything else is used as it is.
				List<string> listResultSrcAddrContent = CalculateAddressContent(listNatAddr, listPolicyAddr);
				if (listResultSrcAddrContent.Count > 0)
				{
					if (TuningUtil.ListEqual(listNatAddr, listResultSrcAddrContent))
					{
						//If content is same, use nat name address
						listResultSrcAddr.Add(NatSrcAddr);
					}
					else if (TuningUtil.ListEqual(listPolicyAddr, listResultSrcAddrContent))
					{
						//If content is same, use src address member
						listResultSrcAddr.AddRange(listSrcAddr);
					}
					else
					{
						listResultSrcAddr.AddRange(listResultSrcAddrContent);
					}
				}
			}
			// Reached with the name overlap, the overlap plus content matches, or a content-based
			// list; the early returns above handle the cases where one side wholly covers the
			// other.
			return listResultSrcAddr;

		}

		/// <summary>
		/// True when any range of the NAT address meets any range of the listed policy entries.
		/// Every policy entry is converted here, including names with "vip-", which
		/// CalculateAddressContent leaves out later; a true result can therefore still yield no
		/// merged pieces there.
		/// </summary>
		public bool CheckAddressPartialOverlap(string strAddr, List<string> listPolicyAddr)
		{
			List<string> listAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
			List<string> listPolicyAddrSorted = new List<string>();

			foreach (String Addr in listPolicyAddr)
			{
				listPolicyAddrSorted.AddRange(natBase._FWAddressCollections.GetRangeFormatAddress(Addr));
			}
			List<string> Overlap = TuningUtil.GetListRangeOverlap(listAddrRange,listPolicyAddrSorted, true);
			if (Overlap.Count == 0)
			{
				return false;
			}
			return true;
		}
					
		/// <summary>
		/// Decides whether one side's ranges cover the other and, through bUseNatAddr, which side's
		/// names the caller should keep: true means the NAT address and false means the policy
		/// entries. bUseNatAddr stays true on every false return. Only the first range of the NAT
		/// address is compared, so a NAT name with several ranges is judged by its first.
		/// </summary>
		public bool CheckAddressFullInclusive(string strAddr, List<string> listPolicyAddr , out bool bUseNatAddr)
		{
			bUseNatAddr = true;
			List<string> listAddrRange = natBase._FWAddressCollections.GetRangeFormatAddress(strAddr);
			List<string> listPolicyAddrSorted = new List<string>();

			foreach (String Addr in listPolicyAddr)
			{
				List<string> list = natBase._FWAddressCollections.GetRangeFormatAddress(Addr);
				listPolicyAddrSorted.AddRange(list);
			}

			List<string> Overlap = TuningUtil.GetListRangeOverlap(listAddrRange, listPolicyAddrSorted, true);
			if (Overlap.Count == 0)
			{
				return false;
			}

			if (Overlap.Count == 1)
			{
				// A single overlap that is the NAT range itself means the NAT range lies inside
				// the policy, so the NAT address is kept.
				if (listAddrRange[0] == Overlap[0])
				{
					bUseNatAddr = true;
					return true;
				}
				else if (listPolicyAddrSorted.Count == 1)
				{
					// With exactly one policy range and that range equal to the overlap, the
					// policy lies inside the NAT range, so the policy entries are kept.
					if (listPolicyAddrSorted[0] == Overlap[0])
					{
						bUseNatAddr = false;
						return true;
					}
				}
			}
			else if (Overlap.Count > 1)
			{
				// Several overlap pieces are merged first, so pieces that together span the NAT
				// range can be recognised as one covering range.
				List<string> MergeOverlap = TuningUtil.MergeListRangeOverlap(Overlap);
				if (MergeOverlap.Count > 0)
				{
					foreach (string addr in MergeOverlap)
					{
						// A merged piece covers the NAT range when intersecting the two gives back
						// the NAT range unchanged.
						string strOverlap = TuningUtil.GetRangeOverlap(addr, listAddrRange[0], true);
						if (listAddrRange[0].Equals(strOverlap))
						{
							bUseNatAddr = true;
							return true;
						}
					}
				}

				// Failing that, the policy counts as inside the NAT address when every policy
				// range is found by value in the overlap list.
				List<string> listNameOverlap = TuningUtil.GetListNameOverlap(listPolicyAddrSorted, Overlap);
				if (listNameOverlap.Count == listPolicyAddrSorted.Count)
				{
					bUseNatAddr = false;
					return true;
				}
			}

			return false;
		}
		
		public string GenerateAddressRange(string strRange)
		{
			string strAddrName = "";
			string[] ranges = strRange.Split('-');
			if (ranges.Length == 2)
			{
				if (ranges[0] == ranges[1])
				{
					Address host = new Address();
					host.Name = "h-" + ranges[0];
					host.IP = ranges[0];
					host.Netmask = "255.255.255.255";
					natBase.InsertNatAddressIP(host.Name, host);
					strAddrName = host.Name;
				}
				else
				{
					AddressRange addrRange = new AddressRange();
					addrRange.Name = "range-" + strRange;
					addrRange.IPStart = ranges[0];
					addrRange.IPEnd = ranges[1];
					natBase.InsertNatAddressRange(addrRange.Name, addrRange);
					strAddrName = addrRange.Name;
				}
			}
			return strAddrName;
		}

		/// <summary>
		/// For each NAT member, chooses by range content what to keep. It keeps the NAT member when
		/// that member lies in the policy, all policy entries when the policy lies in it, the
		/// overlapping pieces on partial overlap, and nothing otherwise. Results from successive
		/// NAT members are appended, so policy entries can appear more than once.
		/// </summary>
		public List<string> CalculateAddressContent(List<string> listNatAddr, List<string> listPolicyAddr)
		{
			List<string> listResultAddr = new List<string>();
			foreach (string strNatAddr in listNatAddr)
			{
				// The initial value is overwritten through the out argument, which
				// CheckAddressFullInclusive sets on every path.
				bool bUseNatAddr = true;
				if (CheckAddressFullInclusive(strNatAddr ,listPolicyAddr , out bUseNatAddr))
				{
					string strAddr = string.Join(",", listPolicyAddr.ToArray());
					ConverterManager.Instance.CurrentLogger.Debug("Detect address full inclusive between nat address " + strNatAddr + " and policy address " + strAddr   );
					if (bUseNatAddr)
					{
						listResultAddr.Add(strNatAddr);
					}
					else
					{
						listResultAddr.AddRange(listPolicyAddr);
					}
				}
				else if (CheckAddressPartialOverlap(strNatAddr, listPolicyAddr))
				{
					string strAddr = string.Join(",", listPolicyAddr.ToArray());
					ConverterManager.Instance.CurrentLogger.Debug("Detect address partial overlap between nat address " + strNatAddr + " and policy address " + strAddr);

					List<string> listNatAddrSorted = natBase._FWAddressCollections.GetRangeFormatAddress(strNatAddr);
					// Each range is mapped to the first policy entry that produced it, so an
					// overlap piece equal to a whole policy range reuses that entry's name instead
					// of creating an object.
					Dictionary<string, string> DicPolicyAddrSorted = new Dictionary<string, string>();
					List<string> listPolicyAddrSorted = new List<string>();
					foreach (string strPolicyAddr in listPolicyAddr)
					{
						//Exclude member address
						if (!strPolicyAddr.Contains("vip-"))
						{
							List<string> list = natBase._FWAddressCollections.GetRangeFormatAddress(strPolicyAddr);
							foreach (string addr in list)
							{
								if (DicPolicyAddrSorted.ContainsKey(addr) == false)
								{
									DicPolicyAddrSorted.Add(addr, strPolicyAddr);
								}
								listPolicyAddrSorted.Add(addr);
							}
						}
					}

					// Overlap pieces are recomputed without the "vip-" entries; if only those
					// entries overlapped, nothing is added for this NAT member.
					List<string> listOverlap = TuningUtil.GetListRangeOverlap(listNatAddrSorted, listPolicyAddrSorted, true);
					if (listOverlap.Count > 0)
					{
						//Merge policy addr and nat addr
						foreach (string strOverlap in listOverlap)
						{
							if (DicPolicyAddrSorted.ContainsKey(strOverlap))
							{
								listResultAddr.Add(DicPolicyAddrSorted[strOverlap]);
							}
							else
							{
								// A piece that matches no policy range exactly becomes a new host
								// or range object through GenerateAddressRange.
								string strAddrName = GenerateAddressRange(strOverlap);
								listResultAddr.Add(strAddrName);
							}
						}
					}
				}
				else
				{
					string strAddr = string.Join(",", listPolicyAddr.ToArray());
					ConverterManager.Instance.CurrentLogger.Debug("Detect address no overlap between nat address " + strNatAddr + " and policy address " + strAddr);
				}
			}
			return listResultAddr;
		}

		/// <summary>
		/// Creates and registers a service object for one overlap range and returns its name. The
		/// object is chosen by the range's protocol type, tcp, udp, icmp or ip, compared
		/// case-sensitively. Any other type registers nothing and returns an empty string.
		/// </summary>
		public string GenerateService(ServiceValueRange serv)
		{
			string strServName = "";

			if (serv.strType.Equals("tcp"))
			{
				ServiceTCPUDP tcp = new ServiceTCPUDP();
				// The name holds only the destination ports, so two ranges that differ only in
				// source ports get the same name. With destination range D and source range S the
				// port text is D:S; with no source range it is D alone.
				tcp.Name = "TCP-" + serv.strDstPortRange;
				tcp.Type = "tcp";
				if (string.IsNullOrEmpty(serv.strSrcPortRange))
				{
					tcp.TCPPort = serv.strDstPortRange;
				}
				else
				{
					tcp.TCPPort = serv.strDstPortRange + ":" + serv.strSrcPortRange;
				}
				natBase.InsertNatServiceTCPUDP(tcp.Name, tcp);
				strServName = tcp.Name;
			}
			else if (serv.strType.Equals("udp"))
			{
				// UDP uses the same TCP/UDP object type, with the port text in UDPPort and the
				// same D or D:S form.
				ServiceTCPUDP tcp = new ServiceTCPUDP();
				tcp.Name = "UDP-" + serv.strDstPortRange;
				tcp.Type = "udp";
				if (string.IsNullOrEmpty(serv.strSrcPortRange))
				{
					tcp.UDPPort = serv.strDstPortRange;
				}
				else
				{
					tcp.UDPPort = serv.strDstPortRange + ":" + serv.strSrcPortRange;
				}
				natBase.InsertNatServiceTCPUDP(tcp.Name, tcp);
				strServName = tcp.Name;
			}
			else if (serv.strType.Equals("icmp"))
			{
				ServiceICMP icmp = new ServiceICMP();
				// The name is built from the type range even when that range is empty; type and
				// code are set on the object only when present.
				icmp.Name = "ICMP-" + serv.strICMPTypeRange;
				if (!string.IsNullOrEmpty(serv.strICMPTypeRange))
				{
					icmp.ICMPType = serv.strICMPTypeRange;
				}
				if (!string.IsNullOrEmpty(serv.strICMPCodeRange))
				{
					icmp.ICMPCode = serv.strICMPCodeRange;
				}
				natBase.InsertNatServiceICMP(icmp.Name, icmp);
				strServName = icmp.Name;
			}
			else if (serv.strType.Equals("ip"))
			{
				ServiceOther other = new ServiceOther();
				// Protocol ranges become a generic protocol object named IP- followed by the
				// protocol range.
				other.Name = "IP-" + serv.strProtoRange;
				other.Protocol = serv.strProtoRange;
				natBase.InsertNatServiceProtocol(other.Name, other);
				strServName = other.Name;
			}

			return strServName;
		}

		/// <summary>
		/// True when the NAT service's first range lies wholly within the policy services: either
		/// the single overlap equals it, or a merged overlap piece covers it. Unlike the address
		/// version there is no policy-inside-NAT outcome, so a policy range smaller than the NAT
		/// range gives false here and is handled later as partial overlap. Exceptions are logged
		/// and rethrown.
		/// </summary>
		public bool CheckServiceFullInclusive(string strServ, List<string> listPolicyServ)
		{
			try
			{
				List<ServiceValueRange> listServSorted = natBase._FWServiceCollections.GetRangeFormatService(strServ);
				List<ServiceValueRange> Policylist = new List<ServiceValueRange>();

				foreach (String serv in listPolicyServ)
				{
					Policylist.AddRange(natBase._FWServiceCollections.GetRangeFormatService(serv));
				}

				List<ServiceValueRange> Overlap = TuningUtil.GetListServiceOverlap(listServSorted, Policylist);
				if (Overlap.Count == 0)
				{
					return false;
				}

				if (Overlap.Count == 1)
				{
					if (listServSorted[0] == Overlap[0])
					{
						return true;
					}
				}
				else if (Overlap.Count > 1)
				{
					List<ServiceValueRange> MergeOverlap = TuningUtil.MergeListServiceOverlap(Overlap);
					if (MergeOverlap.Count > 0)
					{
						foreach (ServiceValueRange serv in MergeOverlap)
						{
							// A merged piece covers the NAT range when their intersection equals
							// that range.
							ServiceValueRange Overlapsrv = TuningUtil.GetServiceOverlap(serv, listServSorted[0]);
							if (listServSorted[0] == Overlapsrv)
							{
								return true;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
				throw ex;
			}
			return false;
		}

		/// <summary>
		/// True when any range of the NAT service meets any range of the policy services;
		/// CalculateServiceContent calls it only after the full-inclusion test has failed.
		/// </summary>
		public bool CheckServicePartialOverlap(string strServ, List<string> listPolicyServ)
		{
			try
			{
				List<ServiceValueRange> listServSorted = natBase._FWServiceCollections.GetRangeFormatService(strServ);
				List<ServiceValueRange> Policylist = new List<ServiceValueRange>();

				foreach (String serv in listPolicyServ)
				{
					Policylist.AddRange(natBase._FWServiceCollections.GetRangeFormatService(serv));
				}

				List<ServiceValueRange> Overlap = TuningUtil.GetListServiceOverlap(listServSorted, Policylist);
				if (Overlap.Count == 0)
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
				throw ex;
			}
			return true;
		}
		/// <summary>
		/// For each NAT service, keeps its name if it lies within the policy. Otherwise it creates
		/// one new service object per overlapping range through GenerateService, and it adds
		/// nothing when nothing overlaps. Results are appended in NAT order.
		/// </summary>
		public List<string> CalculateServiceContent(List<string> listNatServ, List<string> listPolicyServ)
		{
			try
			{
				List<string> listResultServ = new List<string>();

				foreach (string strnatserv in listNatServ)
				{
					if (CheckServiceFullInclusive(strnatserv, listPolicyServ))
					{
						string strAddr = string.Join(",", listPolicyServ.ToArray());
						ConverterManager.Instance.CurrentLogger.Debug("Detect service full inclusive between nat service " + strnatserv + " and policy service " + strAddr);
						listResultServ.Add(strnatserv);
					}
					else if (CheckServicePartialOverlap(strnatserv, listPolicyServ))
					{
						string strAddr = string.Join(",", listPolicyServ.ToArray());
						ConverterManager.Instance.CurrentLogger.Debug("Detect service partial overlap between nat service " + strnatserv + " and policy service " + strAddr);

						// The ranges are rebuilt here because the partial-overlap check returns
						// only a flag.
						List<ServiceValueRange> listServSorted = natBase._FWServiceCollections.GetRangeFormatService(strnatserv);
						List<ServiceValueRange> listPolicyServSorted = new List<ServiceValueRange>();

						foreach (String serv in listPolicyServ)
						{
							listPolicyServSorted.AddRange(natBase._FWServiceCollections.GetRangeFormatService(serv));
						}

						List<ServiceValueRange> listOverlap = TuningUtil.GetListServiceOverlap(listServSorted, listPolicyServSorted);
						if (listOverlap.Count > 0)
						{
							foreach (ServiceValueRange serv in listOverlap)
							{
								string strServName = GenerateService(serv);
								listResultServ.Add(strServName);
							}
						}
					}
					else
					{
						string strAddr = string.Join(",", listPolicyServ.ToArray());
						ConverterManager.Instance.CurrentLogger.Debug("Detect service no overlap between nat service " + strnatserv + " and policy service " + strAddr);
					}
				}
				return listResultServ;
			}
			catch (Exception ex)
			{
				ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
				throw ex;
			}
		}


		/// <summary>
		/// Works out the service list for the new policy from a NAT service name and the policy's
		/// services, in the same shape as CalculateAddress: wildcards first, then names of
		/// flattened members, then range content.
		/// </summary>
		public List<string> CalculateService(string NatServ, List<string> listServ)
		{
			try
			{
				List<string> listResultServ = new List<string>();
				List<string> listPolicyServ = new List<string>();
				List<string> listNatServ = new List<string>();

				// A NAT service of "Any" returns the caller's list instance itself, not a copy, so
				// a new policy built from it shares the list with the original policy.
				if (NatServ.Equals("Any"))
				{
					return listServ;
				}

				foreach (string strnatserv in listServ)
				{
					// A policy "ANY" entry, found in list order, gives the NAT service alone;
					// names flattened before it are discarded.
					if (strnatserv.Equals("ANY"))
					{
						listResultServ.Add(NatServ);
						return listResultServ;
					}
					else
					{
						listPolicyServ.AddRange(natBase._FWServiceCollections.FlatService(strnatserv));
					}
				}


				listNatServ.AddRange(natBase._FWServiceCollections.FlatService(NatServ));
				// Names common to the flattened policy and NAT members, with the policy side
				// passed first.
				listResultServ = TuningUtil.GetListNameOverlap(listPolicyServ, listNatServ);

				//Same service name
				if (listResultServ.Count > 0)
				{
					//All overlap
					if (listResultServ.Count == listPolicyServ.Count)
					{
						// When every policy member is among the common names, the policy is inside
						// the NAT service and its original entries are kept. This test comes
						// before the NAT-side test, so when both sides match fully the policy list
						// wins. Example: policy members [s1] and NAT members [s1, s2] give the
						// policy list.
						return listServ;
					}
					else if (listResultServ.Count == listNatServ.Count)
					{
						listResultServ.Clear();
						// Every NAT member is common, so the NAT service lies inside the policy:
						// policy members [s1, s2] and NAT members [s1] give [NatServ].
						listResultServ.Add(NatServ);
						return listResultServ;
					}
					else
					{
						//partial overlap
						List<string> listNonOverlapServ_Nat = new List<string>();
						List<string> listNonOverlapServ_Policy = new List<string>();
						foreach (String serv in listNatServ)
						{
							if (listResultServ.Contains(serv) == false)
							{
								listNonOverlapServ_Nat.Add(serv);
							}
						}

						foreach (String serv in listPolicyServ)
						{
							if (listResultServ.Contains(serv) == false)
							{
								listNonOverlapServ_Policy.Add(serv);
							}
						}

						// Content is compared only when both sides have members left over;
						// otherwise the name overlap alone is returned.
						if (listNonOverlapServ_Policy.Count > 0 && listNonOverlapServ_Nat.Count > 0)
						{
							List<string> listResultServContent = CalculateServiceContent(listNonOverlapServ_Nat, listNonOverlapServ_Policy);
							if (listResultServContent.Count > 0)
							{
								listResultServ.AddRange(listResultServContent);
							}
						}
					}
				}
				else
				{
					// With no common names the whole flattened lists go to the content comparison;
					// an empty result leaves the list empty.
					List<string> listResultServContent = CalculateServiceContent(listNatServ, listPolicyServ);
					if (listResultServContent.Count > 0)
					{
						listResultServ.AddRange(listResultServContent);
					}
				}
				return listResultServ;
			}
			catch (Exception ex)
			{
				ConverterManager.Instance.CurrentLogger.Error("Exception : " + ex.Message);
				throw ex;
			}
		}

		/// <summary>
		/// When case 1_1 matches, clones the policy and narrows the clone to the NAT rule's
		/// original source, destination and service. It carries over the NAT comments and hands the
		/// clone to InsertNatPolicy; the return value reports whether the case matched. The other
		/// ApplySourceExactly methods follow the same steps and differ only in their matcher and in
		/// how each address side is narrowed.
		/// </summary>
		public bool ApplySourceExactly_1_1(string package)
		{
			bool bResult = IdentityRuleNat_Policy_1_1();
			if (bResult == true)
			{
				PolicyOrg newPolicy = new PolicyOrg();
				newPolicy = fwRule.Clone();
				// The clone starts with an empty pool list.
				newPolicy.listPoolName = new List<string>();

				newPolicy.listSrcAddr.Clear();
				// In this case both addresses matched by exact name, so each side becomes the
				// single NAT name.
				newPolicy.listSrcAddr.Add(natRule.SrcOrigAddr);
				newPolicy.listDstAddr.Clear();
				newPolicy.listDstAddr.Add(natRule.DstOrigAddr);

				// For 1_1 the matcher has already required the service name to be in the policy
				// list, so this branch is always taken here.
				if (fwRule.listService.Contains(natRule.OrigService))
				{
					newPolicy.listService.Clear();
					newPolicy.listService.Add(natRule.OrigService);
				}
				else
				{
					newPolicy.listService = CalculateService(natRule.OrigService, fwRule.listService);
				}

				// The policy comment is replaced by the NAT rule's comment.
				newPolicy.strComment = natRule.Comment;
				if (string.IsNullOrEmpty(natRule.AutoGenComment) == false)
				{
					// The first NAT tag is joined with " applied by " and later ones with " and ".
					// For example, text T and tag N give "T applied by N", and text that already
					// holds "applied by" just gets " and N" appended.
					if (newPolicy.strAutoGenComment.Contains("applied by"))
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
					}
					else
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
					}
					// When present, the generated-comment list is reset to hold only the updated
					// text.
					if (newPolicy.listGenComment != null)
					{
						newPolicy.listGenComment.Clear();
						newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
					}
				}

				// The clone is filed in the given package under the original policy's strOrigName.
				InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
			}
			return bResult;
		}

		/// <summary>
		/// Case 2_1: both addresses matched by exact name and become the NAT names, while the
		/// service may have matched only through a wildcard or CheckServiceName.
		/// </summary>
		public bool ApplySourceExactly_2_1(string package)
		{
			bool bResult = IdentityRuleNat_Policy_2_1();
			if (bResult == true)
			{
				PolicyOrg newPolicy = new PolicyOrg();
				newPolicy = fwRule.Clone();
				newPolicy.listPoolName = new List<string>();

				newPolicy.listSrcAddr.Clear();
				newPolicy.listSrcAddr.Add(natRule.SrcOrigAddr);
				newPolicy.listDstAddr.Clear();
				newPolicy.listDstAddr.Add(natRule.DstOrigAddr);

				if (fwRule.listService.Contains(natRule.OrigService))
				{
					newPolicy.listService.Clear();
					newPolicy.listService.Add(natRule.OrigService);
				}
				else
				{
					// Reached when the NAT service is not listed by name, for instance when the
					// policy has "ANY" or the NAT service is "Any"; CalculateService then works
					// the list out.
					newPolicy.listService = CalculateService(natRule.OrigService, fwRule.listService);
				}

				newPolicy.strComment = natRule.Comment;
				if (string.IsNullOrEmpty(natRule.AutoGenComment) == false)
				{
					if (newPolicy.strAutoGenComment.Contains("applied by"))
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
					}
					else
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
					}
					if (newPolicy.listGenComment != null)
					{
						newPolicy.listGenComment.Clear();
						newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
					}
				}

				InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
			}
			return bResult;
		}

		public bool ApplySourceExactly_2_2(string package)
		{
			bool bResult = IdentityRuleNat_Policy_2_2();
			if (bResult == true)
			{
				PolicyOrg newPolicy = new PolicyOrg();
				newPolicy = fwRule.Clone();
				newPolicy.listPoolName = new List<string>();

				newPolicy.listSrcAddr.Clear();
				newPolicy.listSrcAddr.Add(natRule.SrcOrigAddr);
				// A NAT destination of "Any" leaves the policy's destinations as they were; any
				// other value replaces them, which also narrows a policy destination of "all".
				if (natRule.DstOrigAddr != "Any")
				{
					newPolicy.listDstAddr.Clear();
					newPolicy.listDstAddr.Add(natRule.DstOrigAddr);
				}

				if (fwRule.listService.Contains(natRule.OrigService))
				{
					newPolicy.listService.Clear();
					newPolicy.listService.Add(natRule.OrigService);
				}
				else
				{
					newPolicy.listService = CalculateService(natRule.OrigService, fwRule.listService);
				}

				newPolicy.strComment = natRule.Comment;
				if (string.IsNullOrEmpty(natRule.AutoGenComment) == false)
				{
					if (newPolicy.strAutoGenComment.Contains("applied by"))
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
					}
					else
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
					}
					if (newPolicy.listGenComment != null)
					{
						newPolicy.listGenComment.Clear();
						newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
					}
				}

				InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
			}
			return bResult;
		}

		public bool ApplySourceExactly_2_3(string package)
		{
			bool bResult = IdentityRuleNat_Policy_2_3();
			if (bResult == true)
			{
				PolicyOrg newPolicy = new PolicyOrg();
				newPolicy = fwRule.Clone();
				newPolicy.listPoolName = new List<string>();

				// The source matched only by CheckAddressName, so CalculateAddress decides between
				// the NAT name, the policy entries and their overlap.
				newPolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
				
				if (natRule.DstOrigAddr != "Any")
				{
					newPolicy.listDstAddr.Clear();
					newPolicy.listDstAddr.Add(natRule.DstOrigAddr);
				}

				if (fwRule.listService.Contains(natRule.OrigService))
				{
					newPolicy.listService.Clear();
					newPolicy.listService.Add(natRule.OrigService);
				}
				else
				{
					newPolicy.listService = CalculateService(natRule.OrigService, fwRule.listService);
				}

				newPolicy.strComment = natRule.Comment;
				if (string.IsNullOrEmpty(natRule.AutoGenComment) == false)
				{
					if (newPolicy.strAutoGenComment.Contains("applied by"))
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
					}
					else
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
					}
					if (newPolicy.listGenComment != null)
					{
						newPolicy.listGenComment.Clear();
						newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
					}
				}

				InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
			}
			return bResult;
		}

		public bool ApplySourceExactly_2_4(string package)
		{
			bool bResult = IdentityRuleNat_Policy_2_4();
			if (bResult == true)
			{
				PolicyOrg newPolicy = new PolicyOrg();
				newPolicy = fwRule.Clone();
				newPolicy.listPoolName = new List<string>();
				// Both sides matched by name check, so both go through CalculateAddress.
				newPolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
				newPolicy.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);
				if (fwRule.listService.Contains(natRule.OrigService))
				{
					newPolicy.listService.Clear();
					newPolicy.listService.Add(natRule.OrigService);
				}
				else
				{
					newPolicy.listService = CalculateService(natRule.OrigService, fwRule.listService);
				}

				newPolicy.strComment = natRule.Comment;
				if (string.IsNullOrEmpty(natRule.AutoGenComment) == false)
				{
					if (newPolicy.strAutoGenComment.Contains("applied by"))
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
					}
					else
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
					}
					if (newPolicy.listGenComment != null)
					{
						newPolicy.listGenComment.Clear();
						newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
					}
				}

				InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
			}
			return bResult;
		}

		public bool ApplySourceExactly_2_5(string package)
		{
			bool bResult = IdentityRuleNat_Policy_2_5();
			if (bResult == true)
			{
				PolicyOrg newPolicy = new PolicyOrg();
				newPolicy = fwRule.Clone();
				newPolicy.listPoolName = new List<string>();
				// The source matched by wildcard: a NAT source of "Any" keeps the policy sources,
				// and anything else replaces them.
				if (natRule.SrcOrigAddr != "Any")
				{
					newPolicy.listSrcAddr.Clear();
					newPolicy.listSrcAddr.Add(natRule.SrcOrigAddr);
				}
				newPolicy.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);

				if (fwRule.listService.Contains(natRule.OrigService))
				{
					newPolicy.listService.Clear();
					newPolicy.listService.Add(natRule.OrigService);
				}
				else
				{
					newPolicy.listService = CalculateService(natRule.OrigService, fwRule.listService);
				}

				newPolicy.strComment = natRule.Comment;
				if (string.IsNullOrEmpty(natRule.AutoGenComment) == false)
				{
					if (newPolicy.strAutoGenComment.Contains("applied by"))
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
					}
					else
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
					}
					if (newPolicy.listGenComment != null)
					{
						newPolicy.listGenComment.Clear();
						newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
					}
				}

				InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
			}
			return bResult;
		}

		public bool ApplySourceExactly_2_6(string package)
		{
			bool bResult = IdentityRuleNat_Policy_2_6();
			if (bResult == true)
			{
				PolicyOrg newPolicy = new PolicyOrg();
				newPolicy = fwRule.Clone();
				newPolicy.listPoolName = new List<string>();

				if (natRule.SrcOrigAddr != "Any")
				{
					newPolicy.listSrcAddr.Clear();
					newPolicy.listSrcAddr.Add(natRule.SrcOrigAddr);
				}

				// The destination matched by exact name, so it becomes the single NAT name.
				newPolicy.listDstAddr.Clear();
				newPolicy.listDstAddr.Add(natRule.DstOrigAddr);

				if (fwRule.listService.Contains(natRule.OrigService))
				{
					newPolicy.listService.Clear();
					newPolicy.listService.Add(natRule.OrigService);
				}
				else
				{
					newPolicy.listService = CalculateService(natRule.OrigService, fwRule.listService);
				}

				newPolicy.strComment = natRule.Comment;
				if (string.IsNullOrEmpty(natRule.AutoGenComment) == false)
				{
					if (newPolicy.strAutoGenComment.Contains("applied by"))
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
					}
					else
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
					}
					if (newPolicy.listGenComment != null)
					{
						newPolicy.listGenComment.Clear();
						newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
					}
				}

				InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
			}
			return bResult;
		}

		public bool ApplySourceExactly_2_7(string package)
		{
			bool bResult = IdentityRuleNat_Policy_2_7();
			if (bResult == true)
			{
				PolicyOrg newPolicy = new PolicyOrg();
				newPolicy = fwRule.Clone();
				newPolicy.listPoolName = new List<string>();

				// Both sides go through CalculateAddress, the same as in 2_4 and 2_8; the content
				// comparison happens inside it.
				newPolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
				newPolicy.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);
				if (fwRule.listService.Contains(natRule.OrigService))
				{
					newPolicy.listService.Clear();
					newPolicy.listService.Add(natRule.OrigService);
				}
				else
				{
					newPolicy.listService = CalculateService(natRule.OrigService, fwRule.listService);
				}

				newPolicy.strComment = natRule.Comment;
				if (string.IsNullOrEmpty(natRule.AutoGenComment) == false)
				{
					if (newPolicy.strAutoGenComment.Contains("applied by"))
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
					}
					else
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
					}
					if (newPolicy.listGenComment != null)
					{
						newPolicy.listGenComment.Clear();
						newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
					}
				}

				InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
			}
			return bResult;
		}

		public bool ApplySourceExactly_2_8(string package)
		{
			bool bResult = IdentityRuleNat_Policy_2_8();
			if (bResult == true)
			{
				PolicyOrg newPolicy = new PolicyOrg();
				newPolicy = fwRule.Clone();
				newPolicy.listPoolName = new List<string>();
				// Source by content and destination by name, both resolved by CalculateAddress.
				newPolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
				newPolicy.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);
				if (fwRule.listService.Contains(natRule.OrigService))
				{
					newPolicy.listService.Clear();
					newPolicy.listService.Add(natRule.OrigService);
				}
				else
				{
					newPolicy.listService = CalculateService(natRule.OrigService, fwRule.listService);
				}

				newPolicy.strComment = natRule.Comment;
				if (string.IsNullOrEmpty(natRule.AutoGenComment) == false)
				{
					if (newPolicy.strAutoGenComment.Contains("applied by"))
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
					}
					else
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
					}
					if (newPolicy.listGenComment != null)
					{
						newPolicy.listGenComment.Clear();
						newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
					}
				}

				InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
			}
			return bResult;
		}

		public bool ApplySourceExactly_2_9(string package)
		{
			bool bResult = IdentityRuleNat_Policy_2_9();
			if (bResult == true)
			{
				PolicyOrg newPolicy = new PolicyOrg();
				newPolicy = fwRule.Clone();
				newPolicy.listPoolName = new List<string>();
				// The source is resolved by content through CalculateAddress, and the destination
				// is handled as in 2_2.
				newPolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);

				if (natRule.DstOrigAddr != "Any")
				{
					newPolicy.listDstAddr.Clear();
					newPolicy.listDstAddr.Add(natRule.DstOrigAddr);
				}

				if (fwRule.listService.Contains(natRule.OrigService))
				{
					newPolicy.listService.Clear();
					newPolicy.listService.Add(natRule.OrigService);
				}
				else
				{
					newPolicy.listService = CalculateService(natRule.OrigService, fwRule.listService);
				}

				newPolicy.strComment = natRule.Comment;
				if (string.IsNullOrEmpty(natRule.AutoGenComment) == false)
				{
					if (newPolicy.strAutoGenComment.Contains("applied by"))
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
					}
					else
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
					}
					if (newPolicy.listGenComment != null)
					{
						newPolicy.listGenComment.Clear();
						newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
					}
				}

				InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
			}
			return bResult;
		}

		public bool ApplySourceExactly_2_10(string package)
		{
			bool bResult = IdentityRuleNat_Policy_2_10();
			if (bResult == true)
			{
				PolicyOrg newPolicy = new PolicyOrg();
				newPolicy = fwRule.Clone();
				newPolicy.listPoolName = new List<string>();

				// The source wildcard is handled as in 2_5, and the destination is resolved by
				// content through CalculateAddress.
				if (natRule.SrcOrigAddr != "Any")
				{
					newPolicy.listSrcAddr.Clear();
					newPolicy.listSrcAddr.Add(natRule.SrcOrigAddr);
				}

				newPolicy.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);
				if (fwRule.listService.Contains(natRule.OrigService))
				{
					newPolicy.listService.Clear();
					newPolicy.listService.Add(natRule.OrigService);
				}
				else
				{
					newPolicy.listService = CalculateService(natRule.OrigService, fwRule.listService);
				}

				newPolicy.strComment = natRule.Comment;
				if (string.IsNullOrEmpty(natRule.AutoGenComment) == false)
				{
					if (newPolicy.strAutoGenComment.Contains("applied by"))
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
					}
					else
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
					}
					if (newPolicy.listGenComment != null)
					{
						newPolicy.listGenComment.Clear();
						newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
					}
				}

				InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
			}
			return bResult;
		}

		public bool ApplySourceExactly_3_1(string package)
		{
			bool bResult = IdentityRuleNat_Policy_3_1();
			if (bResult == true)
			{
				PolicyOrg newPolicy = new PolicyOrg();
				newPolicy = fwRule.Clone();
				newPolicy.listPoolName = new List<string>();

				// Both sides are resolved by content; the service step is the same as in every 2_x
				// case because the service matcher is the same.
				newPolicy.listSrcAddr = CalculateAddress(natRule.SrcOrigAddr, fwRule.listSrcAddr);
				newPolicy.listDstAddr = CalculateAddress(natRule.DstOrigAddr, fwRule.listDstAddr);

				if (fwRule.listService.Contains(natRule.OrigService))
				{
					newPolicy.listService.Clear();
					newPolicy.listService.Add(natRule.OrigService);
				}
				else
				{
					newPolicy.listService = CalculateService(natRule.OrigService, fwRule.listService);
				}

				newPolicy.strComment = natRule.Comment;
				if (string.IsNullOrEmpty(natRule.AutoGenComment) == false)
				{
					if (newPolicy.strAutoGenComment.Contains("applied by"))
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " and " + natRule.AutoGenComment;
					}
					else
					{
						newPolicy.strAutoGenComment = newPolicy.strAutoGenComment + " applied by " + natRule.AutoGenComment;
					}
					if (newPolicy.listGenComment != null)
					{
						newPolicy.listGenComment.Clear();
						newPolicy.listGenComment.Add(newPolicy.strAutoGenComment);
					}
				}

				InsertNatPolicy(package, fwRule.strOrigName, newPolicy);
			}
			return bResult;
		}

		/// <summary>
		/// Applies the first matching case, in the same order as CheckOverlap, and stops there, so
		/// each call makes at most one narrowed clone. The merge depth is not consulted, so the
		/// content cases 2_7 to 3_1 can apply even where CheckOverlap would stop at Name depth or
		/// report Off. listNatPolicy is returned whether or not any case matched.
		/// </summary>
		public List<PolicyOrg> ApplyIdentityNatByRuleSet(string package)
		{
			bool bResult = ApplySourceExactly_1_1(package);
			if (bResult == true)
				return listNatPolicy;
			bResult = ApplySourceExactly_2_1(package);
			if (bResult == true)
				return listNatPolicy;
			bResult = ApplySourceExactly_2_2(package);
			if (bResult == true)
				return listNatPolicy;
			bResult = ApplySourceExactly_2_3(package);
			if (bResult == true)
				return listNatPolicy;
			bResult = ApplySourceExactly_2_4(package);
			if (bResult == true)
				return listNatPolicy;
			bResult = ApplySourceExactly_2_5(package);
			if (bResult == true)
				return listNatPolicy;
			bResult = ApplySourceExactly_2_6(package);
			if (bResult == true)
				return listNatPolicy;
			bResult = ApplySourceExactly_2_7(package);
			if (bResult == true)
				return listNatPolicy;
			bResult = ApplySourceExactly_2_8(package);
			if (bResult == true)
				return listNatPolicy;
			bResult = ApplySourceExactly_2_9(package);
			if (bResult == true)
				return listNatPolicy;
			bResult = ApplySourceExactly_2_10(package);
			if (bResult == true)
				return listNatPolicy;
			bResult = ApplySourceExactly_3_1(package);
			if (bResult == true)
				return listNatPolicy;
			// Reached when no case matched.
			return listNatPolicy;
		}
	}
}
