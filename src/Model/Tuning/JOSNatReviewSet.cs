/*
 * Groups the Junos source, destination and static NAT entries of one logical system by rule set
 * name and turns them into a two-level table for the review grid. GetNat reads the three NAT kinds
 * from the NATCollection of a NATTuningJunOS. It appends each entry to the dictionary for its kind
 * under its RuleSetName, then calls FillTableContent to rebuild TableContent from those three
 * dictionaries. GetColName and GetRuleSetNames answer lookups by the tab names "Source Nat",
 * "Destination Nat" and "Static Nat" that FillTableContent writes. Clear empties the dictionaries
 * and drops TableContent, so GetRuleSetNames needs a GetNat or FillTableContent call after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DalneTec.Model.Tuning
{
    class JOSNatReviewSet: BaseNATReviewSet
    {
        //fields
        public Dictionary<String, List<JunosSourceNat>> _SourceNatInRuleSet;

        /// <summary>
        /// Same layout as the source dictionary, holding destination NAT entries.
        /// </summary>
        public Dictionary<String, List<JunosDestinationNat>> _DestNatInRuleSet;

        /// <summary>
        /// Same layout as the source dictionary, holding static NAT entries.
        /// </summary>
        public Dictionary<String, List<JunosStaticNat>> _StaticNatInRuleSet;

        //constructor
        public JOSNatReviewSet():
            base()
        {
            // All three dictionaries start empty, so GetNat can test ContainsKey and
            // FillTableContent can iterate before any NAT is loaded.
            _SourceNatInRuleSet = new Dictionary<string, List<JunosSourceNat>>();
            _DestNatInRuleSet = new Dictionary<string, List<JunosDestinationNat>>();
            _StaticNatInRuleSet = new Dictionary<string, List<JunosStaticNat>>();
        }

        //methods and functions
        /*
         *  the methods will return all nats by the given type.
         *  the return type was defined as a generic list according to the type of the specific list
         * */
        List<JunosSourceNat> GetSourceNat(string lsys, NATTuningJunOS JunosNatTuning)
        {
            List<JunosSourceNat> toReturn = new List<JunosSourceNat>();
            // NATCollection is keyed first by NATType and then by logical system name; a missing
            // key at either level leaves the result empty rather than throwing.
            if (JunosNatTuning.NATCollection.ContainsKey(NATType.JunosSource))
            {
                var tmp = JunosNatTuning.NATCollection[NATType.JunosSource];
                if (tmp.ContainsKey(lsys))
                {
                    List<BaseNAT> baseNats = tmp[lsys];

                    // Each stored BaseNAT is cast to JunosSourceNat, so an entry of another type
                    // under the JunosSource key would throw InvalidCastException; the returned
                    // list is new but holds the same objects.
                    toReturn.AddRange(baseNats.ConvertAll<JunosSourceNat>(x => (JunosSourceNat)x));
                }
            }
            return toReturn ;
        }

        List<JunosDestinationNat> GetDestNat(string lsys, NATTuningBase NatTuning)
        {
            // The as cast yields null when NatTuning is not a NATTuningJunOS, so callers must pass
            // a Junos tuning object for the lookup below to work.
            NATTuningJunOS JunosNatTuning = NatTuning as NATTuningJunOS;
            List<JunosDestinationNat> toReturn = new List<JunosDestinationNat>();
            if (JunosNatTuning.NATCollection.ContainsKey(NATType.JunosDestination))
            {
                var tmp = JunosNatTuning.NATCollection[NATType.JunosDestination];
                if (tmp.ContainsKey(lsys))
                {
                    List<BaseNAT> baseNats = tmp[lsys];
                        
                    toReturn.AddRange(baseNats.ConvertAll<JunosDestinationNat>(x => (JunosDestinationNat)x));
                }
            }
            return toReturn ;
        }

        List<JunosStaticNat> GetStaticNat(string lsys, NATTuningJunOS JunosNatTuning)
        {
            List<JunosStaticNat> toReturn = new List<JunosStaticNat>();
            if (JunosNatTuning.NATCollection.ContainsKey(NATType.JunosStatic))
            {
                var tmp = JunosNatTuning.NATCollection[NATType.JunosStatic];
                if (tmp.ContainsKey(lsys))
                {
                    List<BaseNAT> baseNats = tmp[lsys];

                    toReturn.AddRange(baseNats.ConvertAll<JunosStaticNat>(x => (JunosStaticNat)x));
                }
            }
            return toReturn;
        }

        public override void GetNat(string Lsys, NATTuningBase natBase)
        {
            // Same precondition: natBase must be a NATTuningJunOS, since the result of the as cast
            // is handed to all three getters.
            NATTuningJunOS JunosNatTuning = natBase as NATTuningJunOS;
            //get source nat
            {
                List<JunosSourceNat> sourceNats = GetSourceNat(Lsys, JunosNatTuning);
                foreach (var nat in sourceNats)
                {
                    // Entries are appended, never replaced: calling GetNat for two logical systems
                    // merges both under shared rule set names, and calling it twice for the same
                    // one lists each entry twice.
                    if (this._SourceNatInRuleSet.ContainsKey(nat.RuleSetName))
                    {
                        this._SourceNatInRuleSet[nat.RuleSetName].Add(nat);
                    }
                    else
                    {
                        // The first entry seen for a rule set creates its list; for example
                        // entries a(rs1), b(rs1), c(rs2) end as rs1: [a, b] and rs2: [c].
                        List<JunosSourceNat> EachSourceNats = new List<JunosSourceNat>();
                        EachSourceNats.Add(nat);
                        this._SourceNatInRuleSet.Add(nat.RuleSetName, EachSourceNats);
                    }
                }
            }

            //get destination nat
            {
                List<JunosDestinationNat> desNats = GetDestNat(Lsys, JunosNatTuning);
                foreach (var nat in desNats)
                {
                    if (this._DestNatInRuleSet.ContainsKey(nat.RuleSetName))
                    {
                        this._DestNatInRuleSet[nat.RuleSetName].Add(nat);
                    }
                    else
                    {
                        List<JunosDestinationNat> EachDesNats = new List<JunosDestinationNat>();
                        EachDesNats.Add(nat);
                        this._DestNatInRuleSet.Add(nat.RuleSetName, EachDesNats);
                    }
                }
            }
            //get static Nat
            {
                List<JunosStaticNat> staticNats = GetStaticNat(Lsys, JunosNatTuning);
                foreach (var nat in staticNats)
                {
                    if (this._StaticNatInRuleSet.ContainsKey(nat.RuleSetName))
                    {
                        this._StaticNatInRuleSet[nat.RuleSetName].Add(nat);
                    }
                    else
                    {
                        List<JunosStaticNat> EachStaticNats = new List<JunosStaticNat>();
                        EachStaticNats.Add(nat);
                        this._StaticNatInRuleSet.Add(nat.RuleSetName, EachStaticNats);
                    }
                }
                // Runs once after all three kinds are gathered, so TableContent reflects the
                // dictionaries' full current contents.
                FillTableContent();
            }
        }

        /*
         *  clear all the members
         * */
        public override void Clear()
        {
            this._StaticNatInRuleSet.Clear();
            this._SourceNatInRuleSet.Clear();
            this._DestNatInRuleSet.Clear();
            // TableContent becomes null rather than empty; only FillTableContent, directly or
            // through GetNat, recreates it.
            this.TableContent = null;
        }

        /*
         *  Fill the TableContent field 
         *  tow level dictionay: first key is an nat name, and its valie is adictionary which contains rule sets as keys.
         *  for each rulse set, all nats under this rule set was stored in a list
         * */
        public override void FillTableContent()
        {
            // A fresh table is built on every call, so rule sets no longer in the dictionaries
            // disappear; the three tab keys are always written, even when a kind has no rule sets.
            TableContent = new Dictionary<string, Dictionary<string, List<BaseNAT>>>();
            //get source nat for eacn rule set
            {
                Dictionary<string, List<BaseNAT>> sourceNatPairs = new Dictionary<string, List<BaseNAT>>();
                foreach (KeyValuePair<string, List<JunosSourceNat>> pair in _SourceNatInRuleSet)
                {
                    // A new BaseNAT list is made per rule set, so changing a TableContent list
                    // does not alter the typed dictionaries, though both refer to the same NAT
                    // objects.
                    List<BaseNAT> natList = new List<BaseNAT>();
                    foreach (var nat in pair.Value)
                    {
                        natList.Add((BaseNAT)nat);
                    }
                    sourceNatPairs[pair.Key] = natList;
                }
                // This key must match the strings that GetColName and GetRuleSetNames compare
                // against.
                TableContent["Source Nat"] = sourceNatPairs;
            }


            //get destination nat
            {
                Dictionary<string, List<BaseNAT>> desNatPairs = new Dictionary<string, List<BaseNAT>>();
                foreach (KeyValuePair<string, List<JunosDestinationNat>> pair in _DestNatInRuleSet)
                {
                    List<BaseNAT> natList = new List<BaseNAT>();
                    foreach (var nat in pair.Value)
                    {
                        natList.Add((BaseNAT)nat);
                    }
                    desNatPairs[pair.Key] = natList;
                }
                TableContent["Destination Nat"] = desNatPairs;
            }

            //get static nat
            {
                Dictionary<string, List<BaseNAT>> staticNatPairs = new Dictionary<string, List<BaseNAT>>();
                foreach (KeyValuePair<string, List<JunosStaticNat>> pair in _StaticNatInRuleSet)
                {
                    List<BaseNAT> natList = new List<BaseNAT>();
                    foreach (var nat in pair.Value)
                    {
                        natList.Add((BaseNAT)nat);
                    }
                    staticNatPairs[pair.Key] = natList;
                }
                TableContent["Static Nat"] = staticNatPairs;
            }
        }

        /*
         *  for each level-two radio button, its DatagridView need display in reviewForm, this method provie the necessary colum names of the DatagridView
         *  for different tabs, the columen names are different.
         * */
        public override List<string> GetColName(string NatName)
        {

            // Names are compared exactly and case-sensitively; a throwaway instance is created
            // only to reach its column list.
            if (NatName == "Source Nat")
            {
                var SourceNat = new JunosSourceNat();
                return SourceNat.GetNatReviewColName();
            }
            else if (NatName == "Destination Nat")
            {
                var DestNat = new JunosDestinationNat();
                return DestNat.GetNatReviewColName();
            }
            else if (NatName == "Static Nat")
            {
                var StaticNat = new JunosStaticNat();
                return StaticNat.GetNatReviewColName();
            }
            // Any other tab name yields an empty column list, not null.
            return new List<string>();
        }

        /*
         *  Get the ruleset names of the given NatName.
         *  For example: given "Source Nat", it will return all its rule set names.
         * */
        public string[] GetRuleSetNames(string NatName)
        {
            if (TableContent.ContainsKey(NatName))
            {
                // Keys are the rule set names for that tab; ToArray copies them, so later changes
                // to TableContent do not change the returned array.
                return TableContent[NatName].Keys.ToArray<string>();
            }
            // Null, not an empty array, for a name other than the three tab keys; a known tab with
            // no rule sets gives an empty array.
            return null;
        }
    }
}
