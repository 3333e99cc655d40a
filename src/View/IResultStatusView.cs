/*
 * Declares the result summary view: integer pairs per name, general info, nested attention lists
 * and three navigation events.
 */
using DalneTec.Model;
using System;
using System.Collections.Generic;

namespace DalneTec.View
{
	interface IResultStatusView
	{
		Dictionary<string, KeyValuePair<int, int>> SummaryStatisticList { get; set; }
		Dictionary<string, string> GeneralInfo { get; set; }
		Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>> AttentionList { get; set; }

		event EventHandler<SlideEventArgs> GotoResultEvent;
		event EventHandler<SlideEventArgs> GotoTuningEvent;
		event EventHandler<SlideEventArgs> GotoOutputEvent;
	}

	/// <summary>
	/// The IPS variant adds a list of IPSConvStat records.
	/// </summary>
	interface IResultStatusViewIPS : IResultStatusView
	{
		List<IPSConvStat> GeneralInfoIPS { get; set; }
	}

}
