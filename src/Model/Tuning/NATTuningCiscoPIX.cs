/*
 * Wraps a parsed NAT configuration so that firewall policies can be rewritten to match its NAT
 * behaviour. The constructor files the source, exemption, destination and static NAT lists into
 * the base class's NATCollection by NATType, keeps typed references to them, and reads a merge
 * depth for each NAT category from the current convert job. ApplyNatToPolicy turns one policy into
 * the NAT-derived policies followed by the policy itself. It then rewrites an interface
 * destination as a host address and, under nat-control, narrows or disables the policy by
 * interface security levels. UpdateACLReference records which addresses the NAT ACLs and NAT
 * entries use, and GetTipsByName builds tooltip text from addresses, services, ACL comments and
 * interfaces. PIXNatACL converts one ACL line into a policy or into port ranges, and PIXNatIF
 * holds one interface's names, security level and address.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace DalneTec.Model.Tuning
{
	public class NATTuningCiscoPIX : NATTuningBase
	{
		/// <summary>
		/// ApplyNatToPolicy applies the nat-control restriction only when this value equals 1.
		/// </summary>
		public int natControl { set; get; }
		/// <summary>
		/// Keyed by ACL name; GetTipsByName looks up trimmed names here to fall back to ACL
		/// comments.
		/// </summary>
		public Dictionary<string, List<PIXNatACL>> PIXNatACL { set; get; }
		/// <summary>
		/// Keyed by the name a policy uses for an interface; MappedName is what gets written into
		/// policy interface lists.
		/// </summary>
		public Dictionary<string, PIXNatIF> PIXNatIF { get; set; }
		public Dictionary<string, List<CiscoPIXSourceNat>> PIXSource { get; set; }
		public Dictionary<string, List<CiscoPIXNatExemption>> PIXNatExemption { get; set; }
		public Dictionary<string, List<CiscoPIXDestinationNat>> PIXDestination { get; set; }
		public Dictionary<string, List<CiscoPIXStaticNat>> PIXStatic { get; set; }
		public List<CiscoPIXPolicy> PIXPolicy { get; set; }

		public List<string> NatExemptedPolicies;//This variable is not for convert, not exist in the NAT config file

		/// <summary>
		/// Starts as an empty dictionary in the constructor.
		/// </summary>
		public Dictionary<string, Dictionary<string, Dictionary<int, Dictionary<int, NATMergeSummary>>>> PIXSourceNatMergeSummary { set; get; }
		public Dictionary<string, Dictionary<string, Dictionary<int, NATMergeSummary>>> PIXDestinationNatMergeSummary { set; get; }
		public Dictionary<string, Dictionary<string, Dictionary<int, Dictionary<int, NATMergeSummary>>>> PIXStaticNatMergeSummary { set; get; }

		/// <summary>
		/// Holds one merge depth per NAT category, copied from the convert job when the object is
		/// built.
		/// </summary>
		public Dictionary<CiscoPIXNATType, NATMergeDepth> PIXNatMergeDepth { get; set; }
		/// <summary>
		/// A NAT category gets a NATCollection entry only if its source dictionary has items. The
		/// lists are new BaseNAT-typed lists that hold the same NAT objects. Keys come from a
		/// dictionary, so Add cannot meet a duplicate within one category.
		/// </summary>
		public NATTuningCiscoPIX( NATConfigurationCollection natConfig ) : base( natConfig )
		{
			NATCollection = new Dictionary<NATType, Dictionary<string, List<BaseNAT>>>( );
			foreach( var item in natConfig.PIXSource )
			{
				if( !NATCollection.ContainsKey( NATType.CiscoPIXSource ) )
					NATCollection[NATType.CiscoPIXSource] = new Dictionary<string, List<BaseNAT>>( );
				NATCollection[NATType.CiscoPIXSource].Add( item.Key, item.Value.ConvertAll<BaseNAT>( x => x ) );
			}
			foreach( var item in natConfig.PIXNatExemption )
			{
				if( !NATCollection.ContainsKey( NATType.CiscoPIXNatExemption ) )
					NATCollection[NATType.CiscoPIXNatExemption] = new Dictionary<string, List<BaseNAT>>( );
				NATCollection[NATType.CiscoPIXNatExemption].Add( item.Key, item.Value.ConvertAll<BaseNAT>( x => x ) );
			}
			foreach( var item in natConfig.PIXDestination )
			{
				if( !NATCollection.ContainsKey( NATType.CiscoPIXDestination ) )
					NATCollection[NATType.CiscoPIXDestination] = new Dictionary<string, List<BaseNAT>>( );
				NATCollection[NATType.CiscoPIXDestination].Add( item.Key, item.Value.ConvertAll<BaseNAT>( x => x ) );
			}
			foreach( var item in natConfig.PIXStatic )
			{
				if( !NATCollection.ContainsKey( NATType.CiscoPIXStatic ) )
					NATCollection[NATType.CiscoPIXStatic] = new Dictionary<string, List<BaseNAT>>( );
				NATCollection[NATType.CiscoPIXStatic].Add( item.Key, item.Value.ConvertAll<BaseNAT>( x => x ) );
			}
			natControl = natConfig.natControl;
			this.PIXNatACL = natConfig.PIXNatACL;
			this.PIXNatIF = natConfig.PIXNatIF;
			PIXSource = natConfig.PIXSource;
			PIXNatExemption = natConfig.PIXNatExemption;
			PIXDestination = natConfig.PIXDestination;
			PIXStatic = natConfig.PIXStatic;
			PIXPolicy = natConfig.PIXPolicy;
			PIXNatMergeDepth = new Dictionary<CiscoPIXNATType, NATMergeDepth>( );
			{
				// The current convert job must be of the type cast to here; otherwise the cast
				// yields null and this line throws.
				PIXNatMergeDepth[CiscoPIXNATType.NatExemption] = ( ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob ).CiscoNatExemptionMergeDepth;
				PIXNatMergeDepth[CiscoPIXNATType.DynamicNat] = ( ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob ).CiscoDynamicNatMergeDepth;
				PIXNatMergeDepth[CiscoPIXNATType.DynamicACLNat] = ( ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob ).CiscoDynamicACLNatMergeDepth;
				PIXNatMergeDepth[CiscoPIXNATType.StaticNat] = ( ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob ).CiscoStaticNatMergeDepth;
				PIXNatMergeDepth[CiscoPIXNATType.StaticACLNat] = ( ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob ).CiscoStaticACLNatMergeDepth;
				// All three merge summaries start empty.
				PIXSourceNatMergeSummary = new Dictionary<string, Dictionary<string, Dictionary<int, Dictionary<int, NATMergeSummary>>>>( );
				PIXDestinationNatMergeSummary = new Dictionary<string, Dictionary<string, Dictionary<int, NATMergeSummary>>>( );
				PIXStaticNatMergeSummary = new Dictionary<string, Dictionary<string, Dictionary<int, Dictionary<int, NATMergeSummary>>>>( );
			}
		}

		/// <summary>
		/// For every address in every IC collection, checks every NAT ACL and every source,
		/// destination and static NAT entry. An ACL match registers the ACL's converted policy as a
		/// reference. A NAT match registers a placeholder policy. Each registration goes under
		/// "root" in the current domain. Exemption entries are not scanned. Nothing is done if
		/// there are no NAT ACLs.
		/// </summary>
		public void UpdateACLReference( )
		{
			if( PIXNatACL == null )
				return;
			AddressIPCollection ipc = _FWAddressCollections.IC;
			foreach( var item1 in ipc.FWCollection )
				foreach( var item2 in item1.Value )
				{
					foreach( var aclList in PIXNatACL )
						foreach( var acl in aclList.Value )
						{
							if( acl.HasReferenceWithAddress( item2.Key ) )
							{
								PolicyOrg pnacl = acl.ToPolicy( );
								item2.Value.AddReferencePolicy( "root", pnacl, ConverterManager.Instance.GetCurrentDomain( ) );
							}
						}

					foreach( var natList in PIXSource )
						foreach( CiscoPIXSourceNat natItem in natList.Value )
						{
							if( natItem.HasReferenceWithAddress( item2.Key ) )
							{
								// Placeholder policy with index -1 in the Middle location; it only
								// marks that the address is referenced.
								PolicyOrg pnat = new PolicyOrg( -1, GlobalLocationType.Middle );
								item2.Value.AddReferencePolicy( "root", pnat, ConverterManager.Instance.GetCurrentDomain( ) );
							}
						}

					foreach( var natList in PIXDestination )
						foreach( CiscoPIXDestinationNat natItem in natList.Value )
						{
							if( natItem.HasReferenceWithAddress( item2.Key ) )
							{
								PolicyOrg pnat = new PolicyOrg( -1, GlobalLocationType.Middle );
								item2.Value.AddReferencePolicy( "root", pnat, ConverterManager.Instance.GetCurrentDomain( ) );
							}
						}

					foreach( var natList in PIXStatic )
						foreach( CiscoPIXStaticNat natItem in natList.Value )
						{
							if( natItem.HasReferenceWithAddress( item2.Key ) )
							{
								PolicyOrg pnat = new PolicyOrg( -1, GlobalLocationType.Middle );
								item2.Value.AddReferencePolicy( "root", pnat, ConverterManager.Instance.GetCurrentDomain( ) );
							}
						}
				}
		}

		/// <summary>
		/// Builds the NAT-derived policies in a fixed order: exemption, static, source,
		/// destination. ReOrderNatPolicy then reorders them, and the input policy, after being
		/// modified in place, is appended last. For example, one exemption match and one source
		/// match yield three entries, with the original policy third. Any exception is logged and
		/// then thrown again.
		/// </summary>
		public override List<PolicyOrg> ApplyNatToPolicy( string package, PolicyOrg policy )
		{
			try
			{
				List<PolicyOrg> policyCollection = new List<PolicyOrg>( );
				List<PolicyOrg> overlappedPolicies = ConvertNatToPolicy( package, policy, NATType.CiscoPIXNatExemption );
				policyCollection.AddRange( overlappedPolicies );
				List<PolicyOrg> p2 = ConvertNatToPolicy( package, policy, NATType.CiscoPIXStatic );
				policyCollection.AddRange( p2 );
				List<PolicyOrg> p3 = ConvertNatToPolicy( package, policy, NATType.CiscoPIXSource );
				policyCollection.AddRange( p3 );
				List<PolicyOrg> p4 = ConvertNatToPolicy( package, policy, NATType.CiscoPIXDestination );
				policyCollection.AddRange( p4 );

				//Convert the interface into IP object in dst field, 
				//if dstintf doesn't exsit and dst address is interface, then convert the interface into IP object to match the native NAT-control logic.
				ConvertIntfIntoDstAddr( policy );

				//try to apply the nat-control restricition to dest interface
				//considering NAT-Control which may disable some policies
				if( natControl == 1 )
					ApplyNatCntlRestrictionToDstIntf( policy );
				// Zero is passed as the starting count.
				ReOrderNatPolicy( policyCollection, policy.strName, 0/*total_num*/);
				policyCollection.Add( policy );
				return policyCollection;
			}
			catch( Exception ex )
			{
				ConverterManager.Instance.CurrentLogger.Error( "Apply Cisco PIX Nat to Policy Failed: " + ex.Message );
				throw ex;
			}
		}

		//Convert the interface into IP object in dst field, 
		//If original destination is interface, then convert the interface into IP object to match the native NAT-control logic.
		private void ConvertIntfIntoDstAddr( PolicyOrg policy )
		{
			// Only the first destination is examined. The whole destination list is replaced when
			// that entry passes CheckPKConstrain and also names an interface.
			if( _FWAddressCollections.GC.CheckPKConstrain( policy.listDstAddr[0] ) &&
				 PIXNatIF.ContainsKey( policy.listDstAddr[0] ) )
			{
				Address newAddr = new Address( );
				newAddr.Name = "h-" + PIXNatIF[policy.listDstAddr[0]].IP;
				newAddr.IP = PIXNatIF[policy.listDstAddr[0]].IP;
				newAddr.Netmask = "255.255.255.255";
				// The new object is registered before the policy refers to it, so later lookups by
				// that name succeed.
				InsertNatAddressIP( newAddr.Name, newAddr );
				string tmp = newAddr.Name;
				policy.listDstAddr.Clear( );
				policy.listDstAddr.Add( tmp );
			}
		}

		/// <summary>
		/// First maps each interface that has both a mapped name and a security level to the
		/// interfaces it may reach. Source-NAT, deny, disabled and "vpn rule" policies are then
		/// left unchanged, as is any policy whose first source interface is not in the map. For the
		/// rest, the destination interfaces are narrowed to reachable ones, or the policy is
		/// disabled with an explanatory comment.
		/// </summary>
		private void ApplyNatCntlRestrictionToDstIntf( PolicyOrg policy )
		{
			//** Get the list of communicatable interfaces for each mapped interface
			Dictionary<string, List<string>> mapintf_cintf_dict = new Dictionary<string, List<string>>( );
			foreach( var p in PIXNatIF )
			{
				if( p.Value.MappedName.Length > 0 && p.Value.Security.Length > 0 )
				{
					bool IsIFUnderNatControl = IsIntfUnderNatControl( p.Value.Alias );
					List<string> cIntfList = GetCommunicatableIntfList( p.Value, IsIFUnderNatControl );
					// Add throws if two interfaces share the same mapped name.
					mapintf_cintf_dict.Add( p.Value.MappedName, cIntfList );
				}
			}
			//** Check danymic exemption
			if( policy.SourceNATEnable || policy.strAction == "deny" || policy.strStatus == "disable" || policy.strOriginal == "vpn rule" )
				return;

			//**If src_intf is not in the communicatableIntf of mapintf_cintf_dict, we skip it
			string src_intf = policy.listSrcIntf[0];
			// Only the first source interface is considered.
			if( !mapintf_cintf_dict.ContainsKey( src_intf ) )
				return;

			//update dst_intf
			if( policy.listImpliedObject != null && policy.listImpliedObject.Contains( CiscoPIXNatExemption.LableNatExemption ) )
			{
				// The exemption label is removed and the destination interfaces stay as they are,
				// so the label only takes effect once.
				policy.listImpliedObject.Remove( CiscoPIXNatExemption.LableNatExemption );
				return;
			}

			//** Disable the policy without communication interfaces
			if( mapintf_cintf_dict[src_intf].Count == 0 && policy.strStatus == "enable" && !policy.SourceNATEnable )
			{
				policy.strStatus = "disable";
				policy.strAutoGenComment += "\nThis policy is disabled as not allowed by NAT-Control.";
			}
			else
			{
				// This branch is also reached when the reachable list is empty but the status is
				// not "enable"; in that case nothing changes.
				if( policy.listDstIntf.Contains( "any" ) )
				{
					if( mapintf_cintf_dict[src_intf].Count > 0 )
						policy.listDstIntf = mapintf_cintf_dict[src_intf];
				}
				else
				{
					// The intersection keeps the order of the reachable list. For example,
					// reachable {dmz, outside} and destinations {outside, inside} give {outside}.
					List<string> intersection_cintf = new List<string>( );
					foreach( var intf in mapintf_cintf_dict[src_intf] )
					{
						if( policy.listDstIntf.Contains( intf ) )
							intersection_cintf.Add( intf );
					}
					if( intersection_cintf.Count == 0 )
					{
						if( policy.strStatus == "enable" && !policy.SourceNATEnable )
						{
							policy.strStatus = "disable";
							policy.strAutoGenComment += "\nThis policy is disabled as not allowed by NAT-Control.";
						}
					}
					else
					{
						policy.listDstIntf = intersection_cintf;
					}
				}
			}
		}

		/// <summary>
		/// Returns true when some source NAT entry with a NatID other than "0" uses this name as
		/// its RealIF; entries with NatID "0" never count.
		/// </summary>
		bool IsIntfUnderNatControl( string IFName )
		{
			foreach( var pSource in PIXSource )
				foreach( var pNat in pSource.Value )
				{
					if( pNat.NatID != "0" )
					{
						if( pNat.RealIF == IFName )
							return true;
					}
				}
			return false;
		}

		/// <summary>
		/// Returns the mapped names of interfaces whose security level is at least this interface's
		/// level, or strictly above it when the interface is under NAT control. For example, with
		/// own level 50 and others at 0, 50 and 100, the result is {50, 100} without NAT control
		/// and {100} with it. Without NAT control the interface's own mapped name is always
		/// included.
		/// </summary>
		List<string> GetCommunicatableIntfList( PIXNatIF Intf, bool bUnderNatControl )
		{
			List<string> cIntfList = new List<string>( );
			// Convert.ToInt32 throws on a non-numeric security string. The caller only passes
			// interfaces whose Security is non-empty, and the loop skips PIXNatIF entries
			// with an empty Security.
			int nMapIntfSecLevel = Convert.ToInt32( Intf.Security );
			// Interfaces without a security level are skipped, so they never appear as reachable.
			foreach( var p in PIXNatIF )
			{
				if( string.IsNullOrEmpty( p.Value.Security ) )
					continue;
				int nIntfSecLevel = Convert.ToInt32( p.Value.Security );
				if( !bUnderNatControl && nMapIntfSecLevel <= nIntfSecLevel )
					cIntfList.Add( p.Value.MappedName );
				else if( bUnderNatControl && ( nMapIntfSecLevel < nIntfSecLevel ) )
					cIntfList.Add( p.Value.MappedName );
			}
			return cIntfList;
		}

		/// <summary>
		/// VIP-activating policies are added only when central NAT merge is off, either because the
		/// job's OS version is below OS52 or because the job flag is false. The merged list is
		/// modified in place and returned.
		/// </summary>
		public override List<PolicyOrg> AppendExtraPolicy( List<PolicyOrg> OriginalList, List<PolicyOrg> MergedList )
		{
			bool EnableCentralNATMerge = ConverterManager.Instance.CurrentConvertJob.GaldaviaOSVer >= GaldaviaOSVersion.OS52 &&
					( ConverterManager.Instance.CurrentConvertJob as CiscoConvertJob ).EnableCentralNATMerge;
			
			// This was designed for ASA transferring only, but CISCO/ASA transferring are using the same class, so function verified again.
			if( !EnableCentralNATMerge )
			{
				List<PolicyOrg> NATVIPPolicy = CreatePolicyToActivateSrcNatVIP( MergedList );
				MergedList.AddRange( NATVIPPolicy );
			}

			return MergedList;
		}

		public override List<PolicyOrg> OptimizePolicy( string package, List<PolicyOrg> pList )
		{
			// The optimizer is given this object along with the list, so it can reach this
			// object's NAT data.
			PIXPolicyOptimizer optimizer = new PIXPolicyOptimizer( pList, this );
			List<PolicyOrg> pList_FastenUp_Merged = optimizer.OptimizePolicy( );

			return pList_FastenUp_Merged;
		}

		//For the List<string> like: { "o-111.11.11.0/24", "o-1.1.1.0/24:TCP-1-10000" }
		//This Function returns { "o-111.11.11.0/24", "o-1.1.1.0/24" }
		//.Removed the service information to fit the refrence count function
		public List<string> GetAddressListByName( List<string> names )
		{
			List<string> addressList = new List<string>( );
			foreach( var item in names )
			{
				if( item.Contains( ':' ) )
				{
					string[] results = item.Split( ':' );
					// An entry with more than one colon, such as "a:b:c", is kept whole rather
					// than split.
					if( results.Length == 2 )
						addressList.Add( results[0] );
					else
						addressList.Add( item );
				}
				else
					addressList.Add( item );
			}
			return addressList;
		}

		//For the List<string> like: { "o-111.11.11.0/24", "o-1.1.1.0/24:TCP-1-10000" }
		//This Function returns { "TCP-1-10000" }
		public List<string> GetServiceListByName( List<string> names )
		{
			List<string> serviceList = new List<string>( );
			foreach( var item in names )
			{
				//Qualified as service
				if( item.Contains( ':' ) )
				{
					string[] results = item.Split( ':' );
					if( results.Length == 2 )
						serviceList.Add( results[1] );
				}
			}
			return serviceList;
		}

		/// <summary>
		/// Chooses the lookup by FWType: "NatAddress", "NatService" or "NatInterface". Null names
		/// or any other type return an empty list.
		/// </summary>
		public override List<string> GetTipsByName( List<string> names, string FWType )
		{
			List<string> tips = new List<string>( );

			if( names != null )
			{
				//Address or policy
				if( FWType.Equals( "NatAddress" ) )
				{
					//Get Address Tool Tips
					List<string> addressList = GetAddressListByName( names );
					if( addressList.Count( ) > 0 )
					{
						List<string> addressTips = _FWAddressCollections.GetToolTipString( addressList );
						// The ACL fallback uses the untrimmed-then-trimmed full names, not the
						// service-stripped ones.
						if( addressTips.Count( ) == 0 )//It is still possible that the tool tip is a policy, search within the PIXNatACL
						{
							//**use Name or original name index
							foreach( string name in names )
							{
								if( string.IsNullOrEmpty( name ) )
									continue;
								string name_ss = name.Trim( );
								if( PIXNatACL.ContainsKey( name_ss ) )
								{
									foreach( var item in PIXNatACL[name_ss] )
										addressTips.Add( item.Comment ); //Use comment as the object description in the original config
								}
							}
						}
						if( addressTips.Count( ) > 0 )
							tips.AddRange( addressTips );
					}
					//Get Service Tool Tips
					List<string> serviceList = GetServiceListByName( names );
					if( serviceList.Count( ) > 0 )
					{
						List<string> serviceTips = _FWServiceCollections.GetToolTipString( serviceList );
						if( serviceTips.Count( ) > 0 )
							tips.AddRange( serviceTips );
					}
				}
				else if( FWType.Equals( "NatService" ) )
				{
					// This replaces the list rather than appending to it.
					tips = _FWServiceCollections.GetToolTipString( names );
				}
				else if( FWType.Equals( "NatInterface" ) )
				{
					foreach( string name in names )
					{
						if( string.IsNullOrEmpty( name ) )
							continue;
						string name_ss = name.Trim( );
						if( PIXNatIF.ContainsKey( name_ss ) )
						{
							// Produces one line per known interface: its mapped name followed by
							// IP/mask.
							string tip = string.Format( "{0} {1}： {2}/{3}", "Interface", PIXNatIF[name_ss].MappedName, PIXNatIF[name_ss].IP, PIXNatIF[name_ss].Mask );
							tips.Add( tip );
						}
					}
				}
			}
			return tips;
		}

		public override System.Collections.Generic.List<OriginalPolicy> GetAllOriginalPolicy( string Vdom )
		{
			// Each stored policy is returned as its OriginalPolicy base type in a new list.
			return PIXPolicy.ConvertAll <OriginalPolicy> ( x => x );
		}
	}

	/// <summary>
	/// One line of a NAT access list, with its endpoints, ports and comment.
	/// </summary>
	[Serializable]
	public class PIXNatACL
	{
		public string ACLName { set; get; }
		public string Protocol { set; get; }
		public string SrcAddr { set; get; }
		public string DstAddr { set; get; }
		public string SrcPort { set; get; }
		public string DstPort { set; get; }
		public string ServiceName { set; get; }
		public string Comment { set; get; }
		public List<string> listDstIntf { get; set; }

		public bool HasReferenceWithAddress( string Name )
		{
			// Exact, case-sensitive string comparison against the source and destination only.
			return SrcAddr == Name || DstAddr == Name;
		}

		/// <summary>
		/// Maps the protocol to a single service. "ip" becomes ALL. "tcp" or "udp" with DstPort
		/// "80" becomes "TCP-80" or "UDP-80", and without a port becomes ALL_TCP or ALL_UDP. "icmp"
		/// becomes ALL_ICMP. Any other protocol leaves the service list empty.
		/// </summary>
		public PolicyOrg ToPolicy( )
		{
			PolicyOrg policy = new PolicyOrg( -1, GlobalLocationType.Middle );
			policy.listSrcAddr = new List<string>( );
			policy.listSrcAddr.Add( this.SrcAddr );
			policy.listDstAddr = new List<string>( );
			policy.listDstAddr.Add( this.DstAddr );
			policy.listService = new List<string>( );
			if( this.Protocol == "ip" )
				policy.listService.Add( "ALL" );
			else if( this.Protocol == "tcp" )
			{
				if( !string.IsNullOrEmpty( this.DstPort ) )
				{
					//Update the service name to , so that translate engine can correctly find the predefined service if any
					policy.listService.Add( "TCP-" + DstPort );
				}
				else
				{
					policy.listService.Add( "ALL_TCP" );
				}
			}
			else if( this.Protocol == "udp" )
			{
				if( !string.IsNullOrEmpty( this.DstPort ) )
				{
					//Update the service name to , so that translate engine can correctly find the predefined service if any
					policy.listService.Add( "UDP-"+ DstPort );
				}
				else
				{
					policy.listService.Add( "ALL_UDP" );
				}
			}
			else if( this.Protocol == "icmp" )
			{
				policy.listService.Add( "ALL_ICMP" );
			}
			policy.strComment = this.Comment;
			policy.strAutoGenComment = this.Comment;
			policy.strOrigName = "";
			// The generated policy always has the name "0", index 0, and is an enabled accept
			// rule.
			policy.strName = "0";
			policy.strOriginal = "firewall rule";
			policy.strStatus = "enable";
			policy.strAction = "accept";
			policy.strSchedule = "always";
			policy.strLogTraffic = "disable";
			policy.nIndex = 0;
			policy.nNATType = 0;
			return policy;
		}

		/// <summary>
		/// Expresses the ACL ports as ranges. A single port "80" becomes "80-80", a port that
		/// already contains "-" is kept as it is, and an empty port becomes "1-65535".
		/// </summary>
		public ServiceValueRange GetACLForwardService( )
		{
			ServiceValueRange service = new ServiceValueRange( );
			service.strType = this.Protocol;
			if( !string.IsNullOrEmpty( this.SrcPort ) )
				service.strSrcPortRange = SrcPort.Contains( '-' ) ? this.SrcPort : ( this.SrcPort + "-" + this.SrcPort );
			else
				service.strSrcPortRange = "1-65535";
			if( !string.IsNullOrEmpty( this.DstPort ) )
				service.strDstPortRange = DstPort.Contains( '-' ) ? this.DstPort : ( this.DstPort + "-" + this.DstPort );
			else
				service.strDstPortRange = "1-65535";
			return service;
		}
		/// <summary>
		/// Same as GetACLForwardService but with the source and destination ports swapped, for
		/// traffic in the reverse direction.
		/// </summary>
		public ServiceValueRange GetACLInverseService( )
		{
			ServiceValueRange service = new ServiceValueRange( );
			service.strType = this.Protocol;
			if( !string.IsNullOrEmpty( this.DstPort ) )
				service.strSrcPortRange = this.DstPort.Contains( '-' ) ? this.DstPort : ( this.DstPort + "-" + this.DstPort );
			else
				service.strSrcPortRange = "1-65535";
			if( !string.IsNullOrEmpty( this.SrcPort ) )
				service.strDstPortRange = this.SrcPort.Contains( '-' ) ? this.SrcPort : ( this.SrcPort + "-" + this.SrcPort );
			else
				service.strDstPortRange = "1-65535";

			return service;
		}
	}

	/// <summary>
	/// Alias is matched against source NAT RealIF values. Security must parse as an integer when it
	/// is not empty. MappedName is the interface name used in policies.
	/// </summary>
	public class PIXNatIF
	{
		public string Alias { set; get; }
		public string Name { set; get; }
		public string MappedName { set; get; }
		public string Security { set; get; }
		public string IP { set; get; }
		public string Mask { set; get; }
	}
}
