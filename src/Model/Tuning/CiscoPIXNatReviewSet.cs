/*
 * Flattens the Cisco PIX NAT rules for one Vdom into five display sections: source and static
 * rules, each split by whether their real side is a network or an ACL, plus destination rules.
 * GetNat drives the whole pass by pulling each NAT type from the tuning's NATCollection, then
 * calling FillTableContent to build TableContent from the five lists. GetColName supplies the
 * column headers for each section, keyed by the same section names. Lists only grow across GetNat
 * calls, so Clear must run before reloading another Vdom.
 */
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    public class CiscoPIXNatReviewSet : BaseNATReviewSet
	{
		/// <summary>
		/// Source rules whose RealType is "network", stored as they come from the tuning
		/// collection.
		/// </summary>
		public List<CiscoPIXSourceNat> _SourceNetworkNat;
		/// <summary>
		/// One entry per ACL line for source rules whose RealType is "acl", each a clone carrying
		/// that line.
		/// </summary>
		public List<CiscoPIXSourceNat> _SourceACLNat;
		public List<CiscoPIXDestinationNat> _DestinationNat;
		public List<CiscoPIXStaticNat> _StaticNetworkNat;
		public List<CiscoPIXStaticNat> _StaticACLNat;

		/// <summary>
		/// All five lists start empty so FillTableContent always has a list to convert, even when a
		/// NAT type is absent.
		/// </summary>
		public CiscoPIXNatReviewSet ()
		{
			_SourceNetworkNat = new List<CiscoPIXSourceNat> ();
			_SourceACLNat = new List<CiscoPIXSourceNat> ();
			_DestinationNat = new List<CiscoPIXDestinationNat> ();
			_StaticNetworkNat = new List<CiscoPIXStaticNat> ();
			_StaticACLNat = new List<CiscoPIXStaticNat> ();
		}

		public override void GetNat (string Vdom, NATTuningBase natBase)
		{
			// Expects a NATTuningCiscoPIX; the helpers below dereference it without a null check.
			var tuning = natBase as NATTuningCiscoPIX;
			GetSourceNat (Vdom, tuning);
			GetDestinationNat (Vdom, tuning);
			GetStaticNat (Vdom, tuning);
			// Runs last so the table reflects all three lists just filled.
			FillTableContent ();
		}

		private void GetSourceNat (string Vdom, NATTuningCiscoPIX PIXNatTuning)
		{
			// Missing NAT type or Vdom key means nothing is added, not an error.
			if (PIXNatTuning.NATCollection.ContainsKey (NATType.CiscoPIXSource)) {
				if (PIXNatTuning.NATCollection [NATType.CiscoPIXSource].ContainsKey (Vdom)) {
					var SourceNATs = PIXNatTuning.NATCollection [NATType.CiscoPIXSource] [Vdom];
					foreach (var nAT in SourceNATs) {
						var source = nAT as CiscoPIXSourceNat;
						// RealType values other than "acl" and "network" are skipped and appear in
						// no section.
						if (source.RealType == "acl") {
							var ACLCollection = PIXNatTuning.PIXNatACL;
							// An ACL name absent from PIXNatACL drops the rule silently.
							if (ACLCollection != null && ACLCollection.ContainsKey (source.ACLName)) {
								int count = 0;
								// Expands one rule into a row per ACL line: an ACL with 3 lines
								// gives 3 clones with ACLIndex 0, 1 and 2.
								foreach (var acl in ACLCollection[source.ACLName]) {
									var newnat = source.Clone ();
									newnat.ACLIndex = count;
									newnat.TempACL = acl;
									_SourceACLNat.Add (newnat);
									count++;
								}
							}
						} else if (source.RealType == "network") {
							_SourceNetworkNat.Add (source);
						}
					}
				}
			}
		}

		private void GetDestinationNat (string Vdom, NATTuningCiscoPIX PIXNatTuning)
		{
			if (PIXNatTuning.NATCollection.ContainsKey (NATType.CiscoPIXDestination)) {
				if (PIXNatTuning.NATCollection [NATType.CiscoPIXDestination].ContainsKey (Vdom)) {
					var DestinationNATs = PIXNatTuning.NATCollection [NATType.CiscoPIXDestination] [Vdom];
					// Casts every entry directly, so a non-destination object in this bucket would
					// throw InvalidCastException.
					_DestinationNat.AddRange (DestinationNATs.ConvertAll<CiscoPIXDestinationNat> (x => (CiscoPIXDestinationNat)x));
				}
			}
		}

		private void GetStaticNat (string Vdom, NATTuningCiscoPIX PIXNatTuning)
		{
			if (PIXNatTuning.NATCollection.ContainsKey (NATType.CiscoPIXStatic)) {
				if (PIXNatTuning.NATCollection [NATType.CiscoPIXStatic].ContainsKey (Vdom)) {
                    var StaticNATs = PIXNatTuning.NATCollection [NATType.CiscoPIXStatic] [Vdom];
					foreach (var nAT in StaticNATs) {
						var source = nAT as CiscoPIXStaticNat;
						// Same expansion as the source path, but the clones go to _StaticACLNat.
						if (source.RealType == "acl") {
							var ACLCollection = PIXNatTuning.PIXNatACL;
							if (ACLCollection != null && ACLCollection.ContainsKey (source.ACLName)) {
								int count = 0;
								foreach (var acl in PIXNatTuning.PIXNatACL[source.ACLName]) {
									var newnat = source.Clone ();
									newnat.ACLIndex = count;
									newnat.TempACL = acl;
									_StaticACLNat.Add (newnat);
									count++;
								}
							}
						} else if (source.RealType == "network") {
							_StaticNetworkNat.Add (source);
						}
					}
				}
			}
		}

		public override void FillTableContent ()
		{
			// Rebuilt from scratch each call; every section holds one group keyed by NullRuleSet,
			// since PIX NAT here has no rule-set grouping.
			TableContent = new Dictionary<string, Dictionary<string, List<BaseNAT>>> ();
			Dictionary<string, List<BaseNAT>> SourceNetworkNats = new Dictionary<string, List<BaseNAT>> ();
			SourceNetworkNats [NullRuleSet] = _SourceNetworkNat.ConvertAll<BaseNAT> (x => x);
			// These section names must match the strings tested in GetColName.
			TableContent ["Source Network Nat"] = SourceNetworkNats;

			Dictionary<string, List<BaseNAT>> SourceAclNats = new Dictionary<string, List<BaseNAT>> ();
			SourceAclNats [NullRuleSet] = _SourceACLNat.ConvertAll<BaseNAT> (x => x);
			TableContent ["Source ACL Nat"] = SourceAclNats;

			Dictionary<string, List<BaseNAT>> DsestinationNats = new Dictionary<string, List<BaseNAT>> ();
			DsestinationNats [NullRuleSet] = _DestinationNat.ConvertAll<BaseNAT> (x => x);
			TableContent ["Destination Nat"] = DsestinationNats;

			Dictionary<string, List<BaseNAT>> StaticNetworkNats = new Dictionary<string, List<BaseNAT>> ();
			StaticNetworkNats [NullRuleSet] = _StaticNetworkNat.ConvertAll<BaseNAT> (x => x);
			TableContent ["Static Network Nat"] = StaticNetworkNats;

            Dictionary<string, List<BaseNAT>> StaticAclNats = new Dictionary<string, List<BaseNAT>>();
			StaticAclNats [NullRuleSet] = _StaticACLNat.ConvertAll<BaseNAT> (x => x);
			TableContent ["Static ACL Nat"] = StaticAclNats;
		}

		public override void Clear ()
		{
			_StaticNetworkNat.Clear ();
			_SourceNetworkNat.Clear ();
			_StaticACLNat.Clear ();
			_SourceACLNat.Clear ();
			_DestinationNat.Clear ();
			// Null rather than empty, so the table is unset until FillTableContent runs again.
			TableContent = null;
		}

		public override List<string> GetColName (string NatName)
		{
			if (NatName == "Source Network Nat") {
				string[] t = { "Nat ID", "Real Interface", "Mapped Interface", "Real Address", "Mapped Address" };
				return new List<string> (t);
			} else if (NatName == "Source ACL Nat") {
				string[] t = { "Nat ID", "Real Interface", "Mapped Interface", "ACL Name", "Src Address", "Dst Address", "Protocol", "Src Port", "Dst Port", "Mapped Address" };
				return new List<string> (t);
			} else if (NatName == "Destination Nat") {
				string[] t = { "Interface", "Real Address", "Mapped Address", "Netmask" };
				return new List<string> (t);
			} else if (NatName == "Static Network Nat") {
				string[] t = { "Real Interface", "Mapped Interface", "Real Address", "Mapped Address", "Protocol", "Real Port", "Mapped Port" };
				return new List<string> (t);
			} else if (NatName == "Static ACL Nat") {
				string[] t = { "Real Interface", "Mapped Interface", "ACL Name", "Src Address", "Dst Address", "Protocol", "Src Port", "Dst Port", "Mapped Address", "Mapped Port" };
				return new List<string> (t);
			}

			// Any section name not listed above gets no columns.
			return new List<string> ();
		}
	}
}
