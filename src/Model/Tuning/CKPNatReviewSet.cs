/*
 * Collects the Check Point NAT entries of one virtual domain from a NATTuningCheckpoint into five
 * typed lists, then repackages them as the review table. GetNat gathers rule, static and hide
 * entries and then rebuilds TableContent. Entries are appended, so repeated GetNat calls
 * accumulate until Clear empties the lists and drops the table. GetColName maps a table category
 * name back to the column headings of the matching entry type.
 */
using System;
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
    public class CKPNatReviewSet : BaseNATReviewSet
    {
        /// <summary>
        /// Accumulated entries per NAT kind; GetNat only appends to these and Clear empties them.
        /// </summary>
        public List<CKPRuleNat> _RuleNat;
        public List<CKPStaticNat> _StaticHostNat;
        public List<CKPStaticNat> _StaticNetworkNat;
        public List<CKPHideNat> _HideHostNat;
        public List<CKPHideNat> _HideNetworkNat;

        public CKPNatReviewSet()
        {
            _RuleNat = new List<CKPRuleNat>();
            _StaticHostNat = new List<CKPStaticNat>();
            _HideHostNat = new List<CKPHideNat>();
            _StaticNetworkNat = new List<CKPStaticNat>();
            _HideNetworkNat = new List<CKPHideNat>();
        }

        /// <summary>
        /// natBase must be a NATTuningCheckpoint: otherwise the as cast gives null and GetRuleNat
        /// throws on its first access. The three gather steps run before FillTableContent because
        /// it copies the lists at that moment.
        /// </summary>
        public override void GetNat(string Vdom, NATTuningBase natBase)
        {
            NATTuningCheckpoint CKPNatTuning = natBase as NATTuningCheckpoint;
            GetRuleNat(Vdom, CKPNatTuning);
            GetStaticNat(Vdom, CKPNatTuning);
            GetHideNat(Vdom, CKPNatTuning);
            FillTableContent();
        }

        /// <summary>
        /// Adds nothing when the NAT type or the virtual domain key is absent; each entry found is
        /// cast to CKPRuleNat, so an entry of another type throws InvalidCastException.
        /// </summary>
        private void GetRuleNat(string Vdom, NATTuningCheckpoint CKPNatTuning)
        {
            if (CKPNatTuning.NATCollection.ContainsKey(NATType.CheckpointRule))
            {
                var RuleNatList = CKPNatTuning.NATCollection[NATType.CheckpointRule];
                if (RuleNatList.ContainsKey(Vdom))
                {
                    _RuleNat.AddRange(RuleNatList[Vdom].ConvertAll(x => (CKPRuleNat)x));
                }
            }
        }

        /// <summary>
        /// Same lookup as GetRuleNat, done once for host and once for network entries, each into
        /// its own list.
        /// </summary>
        private void GetStaticNat(string Vdom, NATTuningCheckpoint CKPNatTuning)
        {
            if (CKPNatTuning.NATCollection.ContainsKey(NATType.CheckpointStaticHost))
            {
                var StaticHostList = CKPNatTuning.NATCollection[NATType.CheckpointStaticHost];
                if (StaticHostList.ContainsKey(Vdom))
                {
                    _StaticHostNat.AddRange(StaticHostList[Vdom].ConvertAll(x => (CKPStaticNat)x));
                }
            }
            if (CKPNatTuning.NATCollection.ContainsKey(NATType.CheckpointStaticNetwork))
            {
                var StaticNetworkList = CKPNatTuning.NATCollection[NATType.CheckpointStaticNetwork];
                if (StaticNetworkList.ContainsKey(Vdom))
                {
                    _StaticNetworkNat.AddRange(StaticNetworkList[Vdom].ConvertAll(x => (CKPStaticNat)x));
                }
            }
        }

        private void GetHideNat(string Vdom, NATTuningCheckpoint CKPNatTuning)
        {
            if (CKPNatTuning.NATCollection.ContainsKey(NATType.CheckpointHideHost))
            {
                var HideHostList = CKPNatTuning.NATCollection[NATType.CheckpointHideHost];
                if (HideHostList.ContainsKey(Vdom))
                {
                    _HideHostNat.AddRange(HideHostList[Vdom].ConvertAll(x => (CKPHideNat)x));
                }
            }
            if (CKPNatTuning.NATCollection.ContainsKey(NATType.CheckpointHideNetwork))
            {
                var HideNetworkList = CKPNatTuning.NATCollection[NATType.CheckpointHideNetwork];
                if (HideNetworkList.ContainsKey(Vdom))
                {
                    _HideNetworkNat.AddRange(HideNetworkList[Vdom].ConvertAll(x => (CKPHideNat)x));
                }
            }
        }

        public override void FillTableContent()
        {
            // Each call replaces the whole table. Every category gets a single inner key,
            // NullRuleSet, holding a new BaseNAT list copied from the typed list, so later
            // additions to the typed lists show only after this runs again. Empty categories still
            // appear, with an empty list.
            TableContent = new Dictionary<string, Dictionary<String, List<BaseNAT>>>();
            TableContent["Rule Nat"] = new Dictionary<String, List<BaseNAT>>() { [NullRuleSet] = _RuleNat.ConvertAll(x => (BaseNAT)x) };
            TableContent["Static Host Nat"] = new Dictionary<String, List<BaseNAT>>() { [NullRuleSet] = _StaticHostNat.ConvertAll(x => (BaseNAT)x) };
            TableContent["Static Network Nat"] = new Dictionary<String, List<BaseNAT>>() { [NullRuleSet] = _StaticNetworkNat.ConvertAll(x => (BaseNAT)x) };
            TableContent["Hide Host Nat"] = new Dictionary<String, List<BaseNAT>>() { [NullRuleSet] = _HideHostNat.ConvertAll(x => (BaseNAT)x) };
            TableContent["Hide Network Nat"] = new Dictionary<String, List<BaseNAT>>() { [NullRuleSet] = _HideNetworkNat.ConvertAll(x => (BaseNAT)x) };
        }

        public override void Clear()
        {
            _RuleNat.Clear();
            _StaticHostNat.Clear();
            _StaticNetworkNat.Clear();
            _HideHostNat.Clear();
            _HideNetworkNat.Clear();
            // With TableContent nulled, GetTableContent returns null until FillTableContent or
            // GetNat runs again.
            TableContent = null;
        }

        /// <summary>
        /// NatName must match the category keys written by FillTableContent; host and network
        /// variants share one entry type, and any other name falls back to the headings of a plain
        /// CKPNAT.
        /// </summary>
        public override List<string> GetColName(string NatName)
        {
            CKPNAT CKPNATTemp = new CKPNAT();
            if (NatName == "Rule Nat")
            {
                CKPNATTemp = new CKPRuleNat();
            }
            else if (NatName == "Static Host Nat" || NatName == "Static Network Nat")
            {
                CKPNATTemp = new CKPStaticNat();
            }
            else if (NatName == "Hide Host Nat" || NatName == "Hide Network Nat")
            {
                CKPNATTemp = new CKPHideNat();
            }
            return CKPNATTemp.GetNatReviewColName();
        }

    }
}
