/*
 * Plain data holders for a BGP routing section: a router record with graceful-restart times, route
 * ID, IPv4 and second redistribution lists and neighbors, plus a redistribution entry with type,
 * status and route map.
 */
using DalneTec.Perser.CiscoASA;
using System;
using System.Collections.Generic;

namespace DalneTec.Model.Tuning
{
	public class RouterBGP
	{
		/// <summary>
		/// DefaultValue("") only records metadata; it does not set the field, which still starts
		/// null.
		/// </summary>
		[System.ComponentModel.DefaultValue("")]
		public string GracefulRestartTime;
		[System.ComponentModel.DefaultValue("")]
		public string GracefulStalePathTime;
		[System.ComponentModel.DefaultValue("")]
		public string RouteId;
		public List<BGP_Redistribute> Redistribute;
		public List<BGP_Redistribute> Redistribute6;
		public List<BGP_Neighbor> Neighbor;
	}

	public class BGP_Redistribute
	{
		[System.ComponentModel.DefaultValue("")]
		public string Type;
		[System.ComponentModel.DefaultValue("")]
		public string Status;
		[System.ComponentModel.DefaultValue("")]
		public string RouteMap;
	}
}
