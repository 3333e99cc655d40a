/*
 * Receives each generated output as text together with a URI, and policy packages as a list of
 * each.
 */
using System.Collections.Generic;

namespace DalneTec.View
{
	public interface IResultView
	{
		void CreateLORNELIOReport(string strReport, string strReportURI);
		void CreateFMGRObjects(string strObjects, string strObjectsURI);
		void CreateFMGRPolicyPackage(List<string> PolicyPackage, List<string> PolicyPackageURI);
		void CreateUnconverted(string strUnconverted, string strUnconvertedURI);

		void ClearAllReportTabs();
		void UpdateView();
	}
}
