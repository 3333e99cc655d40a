using DalneTec.Model;

namespace DalneTec.View
{
	public interface IConversionConfigView
	{
		GaldaviaOSVersion GaldaviaOSVer { get; set; }

		bool MapObj2Interface { get; set; }

		// Output object by rule
		bool OutputObjByRule { get; set; }

		// Discard unused object
		bool DiscardUnusedObj { get; set; }

		// Ignore System specific policies
		bool IgnoreSpecPolicy { get; set; }

		// Convert network objects
		bool CheckpointConvNetworkObj { get; set; }

		// Convert services objects
		bool CheckpointConvServices { get; set; }

		// Convert policy rules
		bool CheckpointConvRules { get; set; }

		//OPTION to ignore (most) DayInMonth since it's fairly useless
		bool CheckpointDonotConvertDayInMon { get; set; }

		// OPTION to create FOS rules for days in month with 31 days across all months
		bool CheckpointFOSRuleForDayInMon { get; set; }

		// OPTION of Firewall (FOS) model in CPLogparser Conversion thru checkbox
		int CheckpointFOSValue { get; set; }

	}
}
