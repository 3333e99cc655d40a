/*
 * Holds a TuningExchange and turns rows built through CSVExport into CSV text, logging export
 * failures before rethrowing them.
 */
using System;
using Newtonsoft.Json;

namespace DalneTec.Model.Tuning
{
    public class CSVImportExport
    {
        public TuningExchange TuningObjects;
        public CSVImportExport()
        {
            TuningObjects = new TuningExchange();
        }
        public void ImportFromCSVString(string strCSV)
        {
            
        }

        public string ExportToCSVString(ITuningJob tuningJob)
        {
            try
            {
                // Each AddRow call is followed by cell assignments through the indexer by column
                // name, with values of mixed types.
                CSVExport csv = new CSVExport();
                csv.AddRow();
                csv["Region"] = "New York, USA";
                csv["Sales"] = 100000;
                csv["Date Opened"] = new DateTime(2003, 12, 31);
                csv.AddRow();
                csv["Region"] = "Sydney \"in\" Australia";
                csv["Sales"] = 50000;
                csv["Date Opened"] = new DateTime(2005, 1, 1, 9, 30, 0);
                csv["Balance"] = 3.45f;
                return csv.Export();
            }
            catch (Exception e)
            {
                // The failure is logged with a prefix, and then the same exception object is
                // thrown again to the caller.
                ConverterManager.Instance.CurrentLogger.Error("Load import file failed: " + e.Message);
                throw e;
            }
        }
    }
}
