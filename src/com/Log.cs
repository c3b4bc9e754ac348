/*
 * Appends timestamped lines to an hourly text file under the log folder from Utilities, laid out
 * as year, month and day subfolders. WriteLog first builds the file name, which creates any
 * missing folders through Utilities.CheckPath. It then hands the message to Write, which opens or
 * creates the file, prefixes the current time and closes it again on every call. The writers
 * report the failures they catch by returning the error message and return null on success, so
 * callers check the string. The class also supplies a fixed list of refusal reasons.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace DockWalkLib.com
{
    public class Log
    {
        /// <summary>
        /// Separator written by WriteDashedLine. It passes through WriteLog, so it still gets the
        /// time prefix.
        /// </summary>
        public const string DOUBLE_DASHED_LINE = "=========================================================================================";
        //*************************************************
        public static string GetLogFullPath()
        {
            string logPath = Utilities.GetLogPath();
            // Month and day are not zero-padded, so month 3, day 2 gives folders 3\2 rather than
            // 03\02. Each part reads DateTime.Now separately.
            string path = logPath + @"\" + DateTime.Now.Year + @"\" + DateTime.Now.Month + @"\" + DateTime.Now.Day;
            return path;
        }
        //*************************************************
        //  "Year\\Month\\Day\\yyyyMMdd_HH.txt"
        public static string GetLogFileName(ref string mError)
        {
            mError = null;

            string fullPath = GetLogFullPath();
            // Creates any missing folder in the chain. A failure message lands in mError, but the
            // file name is still built and returned, so callers must check mError before writing.
            mError = Utilities.CheckPath(fullPath);
            // The hour in the name starts a new file every hour. For example, any time from 14:00
            // to 14:59 goes to a name ending _14.txt inside that day's folder.
            string filename = fullPath + "\\" + DateTime.Now.ToString("yyyyMMdd_HH") + ".txt";
            return filename;
        }
//*************************************************
        //"2011-03-02 09:10:00 - Message"
        public static string WriteLog(string message)
        {
            string error = null;
            string filename = GetLogFileName(ref error);
            // Folder creation failed, so the write is skipped and the folder error is returned.
            if (error != null) return error;
            
            error = Write(filename, message);
            return error;
        }
//*************************************************
        public static string WriteEmptyLine()
        {
            // The line still carries the timestamp prefix, so it is not blank in the file.
            string error = WriteLog(string.Empty);
            return error;
        }
//*************************************************
        public static string WriteDashedLine()
        {
            string error = WriteLog(DOUBLE_DASHED_LINE);
            return error;
        }
        
        //*************************************************
        private static string Write(string filename, string message)
        {
            // Opens the file fresh for every message and closes it in finally, so no handle stays
            // open between calls. Any exception while opening or writing becomes the returned
            // message instead of propagating.
            string error = null;
            
            StreamWriter logwriter = null;
            try
            {
                // A missing file is created by the StreamWriter constructor. An existing one is
                // opened for append, so earlier lines are kept.
                if (!File.Exists(filename))
                {
                    logwriter = new StreamWriter(filename);
                }
                else
                {
                    logwriter = File.AppendText(filename);
                }

                // Each line reads as yyyy-MM-dd HH:mm:ss, then " - ", then the message, in local
                // time.
                string mess = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - " + message;
                logwriter.Flush();
                logwriter.WriteLine(mess);
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            finally
            {
                // Close flushes the written line to disk and releases the file for the next call,
                // on both success and failure.
                if (logwriter != null) logwriter.Close();
            }

            return error;
        }
        //*************************************************
        public string[] GetRefuseReasons()
        {
            //RefuseReason (RR_Code,RR_Name_EN,RR_Name_FR)
            List<string> list = new List<string>();

            // Each entry is one comma-separated record of code, English name and French name, in
            // that order. None of the texts contain a further comma, so a caller can split each
            // entry into exactly three fields.
            list.Add("APU,ALREADY PICKED UP,P/U DEJA RAMASSE");
            list.Add("BOL,NO BOL,MANQUE CONAISSEMENT");
            list.Add("CLO,CUSTOMER CLOSED,CLIENT FERMER");
            list.Add("CMV,CUSTOMER MOVED,CLIENT DEMENAGER");
            list.Add("CNU,UNIT AT CN,UNITÉ AU CN");
            list.Add("CRH,CREDIT HOLD,APROBATION CREDIT");
            list.Add("CVR,CUBE VAN REQUIRED,CUBE VAN REQUIS");
            list.Add("DMG,DAMAGES,DOMMAGES");
            list.Add("DOC,NO CUSTOMS DOC,MANQUE PAPIERS DOUANES");
            list.Add("DRF,DRIVER HAS NO CUBE,CAMION PLEIN");
            list.Add("FOP,FREIGHT OPENED,MARCHANDISE OUVERTE");
            list.Add("LLP,LONG LINEUP,LONGUE ATTANTE");
            list.Add("LTE,LATE,EN RETARD");
            list.Add("MSA,MISSED APPOINTMENT,RENDEZ-VOUS MANQUÉ");
            list.Add("NAP,NO APPOINTMENT,BESOIN RENDEZ-VOUS");
            list.Add("NDR,NOT DRIVER ROUTE,PAS MON SECTEUR");
            list.Add("NFT,NO FREIGHT,AUCUNE MARCHANDISE");
            list.Add("NPS,PACKING SLIP ISSUE,PROBLÈME A VEC PAKING SLIP");
            list.Add("NRD,CUSTOMER NOT READY,CLIENT PAS PRÊT");
            list.Add("OVR,OVER,SURPLUS MARCHANDISE");
            list.Add("PNO,PICKUP NOT REQUIRED,RAMASSAGE NON REQUIS");
            list.Add("POS,PO ISSUE,PO NON VALIDE");
            list.Add("PTG,TAILGATE,TAILGATE");
            list.Add("RD,REFUSED DELIVERY,LIVRAISON REFUSÉ");
            list.Add("SHT,SHORT,EN MANQUE");
            list.Add("STR,STRAIGHT TRUCK REQUIRE,BESOIN STRAIGHT TRUCK");
            list.Add("WAD,WRONG ADDRESS,MAUVAISE ADRESSE");
            list.Add("WCC,WAITING CUSTOMS CLEARANCE,EN ATTENTE DÉDOUANEMENT");
            list.Add("WPD,WRONG PU DATE,MAUVAIS DATE DE P/U");
            list.Add("XOD,NOT ORDERED,PAS COMMANDÉ");

            // A new array of the 30 entries is built on every call, so callers may change it
            // freely. This is an instance method and needs a Log object.
            return list.ToArray();
        }
    }
}
